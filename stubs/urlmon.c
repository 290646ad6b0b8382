/* Stand-in for urlmon's FindMimeFromData: tells a PDF, plain text, or else
 * application/octet-stream from the first bytes. The type is handed back as UTF-16 in memory
 * from malloc, which Mono's Marshal.FreeCoTaskMem frees. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

int32_t FindMimeFromData(void *bc, const char *url, const unsigned char *buffer, uint32_t size,
                         const char *proposed, uint32_t flags, uint16_t **mime_out, uint32_t reserved)
{
    const char *mime = "text/plain";
    size_t i, n;
    if (size >= 5 && memcmp(buffer, "%PDF-", 5) == 0)
        mime = "application/pdf";
    else
        for (i = 0; i < size; i++)
            if (buffer[i] < 0x20 && buffer[i] != '\t' && buffer[i] != '\n' && buffer[i] != '\r')
                mime = "application/octet-stream";
    n = strlen(mime);
    *mime_out = malloc((n + 1) * 2);
    for (i = 0; i <= n; i++)
        (*mime_out)[i] = (unsigned char)mime[i];
    return 0;
}
