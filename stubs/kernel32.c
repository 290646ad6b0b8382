/* Stand-in for the two kernel32 calls TorraNia makes to read a print ticket .ini file:
 * GetPrivateProfileStringW (UTF-16 names and result) and GetPrivateProfileInt (UTF-8 names, as
 * Mono passes ANSI strings). Sections and keys are matched without regard to case, as on Windows. */
#include <ctype.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end = s + strlen(s);
    while (isspace((unsigned char)*s)) s++;
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Copies the value of section/key into value (UTF-8); returns 0 when either is missing. */
static int find_value(const char *file, const char *section, const char *key, char *value, size_t size)
{
    char line[4096];
    int in_section = 0, found = 0;
    FILE *f = fopen(file, "r");
    if (!f) return 0;
    while (!found && fgets(line, sizeof line, f)) {
        char *s = trim(line), *eq;
        if (*s == '[') {
            char *close = strchr(s, ']');
            if (close) *close = '\0';
            in_section = strcasecmp(trim(s + 1), section) == 0;
        } else if (in_section && (eq = strchr(s, '=')) != NULL) {
            *eq = '\0';
            if (strcasecmp(trim(s), key) == 0) {
                snprintf(value, size, "%s", trim(eq + 1));
                found = 1;
            }
        }
    }
    fclose(f);
    return found;
}

/* Converts between UTF-8 and UTF-16LE; out holds outsize bytes. Returns the bytes written. */
static size_t convert(const char *to, const char *from, const char *in, size_t insize, char *out, size_t outsize)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = outsize;
    iconv(cd, (char **)&in, &insize, &out, &left);
    iconv_close(cd);
    return outsize - left;
}

static size_t utf16_len(const uint16_t *s)
{
    size_t n = 0;
    while (s[n]) n++;
    return n;
}

static void to_utf8(const uint16_t *s, char *out, size_t size)
{
    size_t n = convert("UTF-8", "UTF-16LE", (const char *)s, utf16_len(s) * 2, out, size - 1);
    out[n] = '\0';
}

uint32_t GetPrivateProfileStringW(const uint16_t *app, const uint16_t *key, const uint16_t *def,
                                  uint16_t *buffer, uint32_t size, const uint16_t *file)
{
    char app8[1024], key8[1024], file8[4096], value[4096];
    size_t n;
    if (size == 0) return 0;
    to_utf8(app, app8, sizeof app8);
    to_utf8(key, key8, sizeof key8);
    to_utf8(file, file8, sizeof file8);
    if (find_value(file8, app8, key8, value, sizeof value))
        n = convert("UTF-16LE", "UTF-8", value, strlen(value), (char *)buffer, (size - 1) * 2) / 2;
    else {
        n = def ? utf16_len(def) : 0;
        if (n > size - 1) n = size - 1;
        memcpy(buffer, def, n * 2);
    }
    buffer[n] = 0;
    return n;
}

uint32_t GetPrivateProfileInt(const char *app, const char *key, int def, const char *file)
{
    char value[4096];
    return find_value(file, app, key, value, sizeof value) ? (uint32_t)strtol(value, NULL, 10) : (uint32_t)def;
}
