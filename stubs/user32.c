/* Stand-in for the user32 clipboard calls TorraNia makes, over the X11 CLIPBOARD selection
 * (where `xclip -selection clipboard -t FORMAT` puts data). A registered format is the X atom of
 * its name; GetClipboardData asks the selection's owner for that target and waits a bounded time. */
#include <X11/Xatom.h>
#include <X11/Xlib.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static Display *display;
static Window window;
static char *data;

int RegisterClipboardFormat(const char *name)
{
    Display *d = XOpenDisplay(NULL);
    int format;
    if (!d) return 0;
    format = (int)XInternAtom(d, name, False);
    XCloseDisplay(d);
    return format;
}

int OpenClipboard(int owner)
{
    if (display || !(display = XOpenDisplay(NULL))) return 0;
    window = XCreateSimpleWindow(display, DefaultRootWindow(display), 0, 0, 1, 1, 0, 0, 0);
    return 1;
}

void *GetClipboardData(int format)
{
    Atom property = XInternAtom(display, "TORRANIA_CLIPBOARD", False), type;
    XEvent event;
    int i, item_format;
    unsigned long items, rest;
    unsigned char *value = NULL;

    XConvertSelection(display, XInternAtom(display, "CLIPBOARD", False), (Atom)format, property, window, CurrentTime);
    for (i = 0; i < 200; i++) {
        if (XCheckTypedWindowEvent(display, window, SelectionNotify, &event)) {
            if (event.xselection.property == None) return NULL;
            XGetWindowProperty(display, window, property, 0, 1 << 24, True, AnyPropertyType,
                               &type, &item_format, &items, &rest, &value);
            if (!value) return NULL;
            free(data);
            data = malloc(items * (item_format / 8) + 1);
            memcpy(data, value, items * (item_format / 8));
            data[items * (item_format / 8)] = '\0';
            XFree(value);
            return data;
        }
        usleep(10000);
    }
    return NULL;
}

int CloseClipboard(void)
{
    if (!display) return 0;
    free(data);
    data = NULL;
    XDestroyWindow(display, window);
    XCloseDisplay(display);
    display = NULL;
    return 1;
}
