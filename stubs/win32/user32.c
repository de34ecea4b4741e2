/*
 * Stand-in for the user32.dll calls that Mono's WinForms does not answer itself:
 * RegisterWindowMessage, FindWindow and AnimateWindow. Built by notifierlib.csproj into
 * libuser32.so next to notifierlib.dll, where Mono finds it for DllImport("user32").
 * There is no Windows shell here: FindWindow finds no window and AnimateWindow shows the
 * window without animating it (WinForms shows it).
 */
#include <stdint.h>

/*
 * Each name gets an id in 0xC000-0xFFFF, the same name (in any letter case) the same id in
 * every process, as Windows gives registered messages.
 */
int RegisterWindowMessage(const char *name)
{
    uint32_t hash = 2166136261u;
    for (; *name; name++) {
        unsigned char c = (unsigned char)*name;
        if (c >= 'A' && c <= 'Z') c += 32;
        hash = (hash ^ c) * 16777619u;
    }
    return 0xC000 + (int)(hash % 0x4000);
}

void *FindWindow(const char *className, const char *windowName)
{
    (void)className;
    (void)windowName;
    return 0;
}

int AnimateWindow(void *hwnd, unsigned time, unsigned flags)
{
    (void)hwnd;
    (void)time;
    (void)flags;
    return 1;
}
