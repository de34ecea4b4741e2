/*
 * Stand-in for the user32.dll calls that Mono's WinForms does not answer itself:
 * RegisterWindowMessage, FindWindow, AnimateWindow and AutoResponse's window calls. Built by
 * notifierlib.csproj into libuser32.so next to notifierlib.dll, where Mono finds it for
 * DllImport("user32"). There is no Windows shell and no other program's window here:
 * FindWindow and FindWindowEx find no window, a window has no text and an empty client area,
 * a message to no window returns 0, and AnimateWindow shows the window without animating it
 * (WinForms shows it).
 */
#include <stdint.h>
#include <string.h>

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

void *FindWindowEx(void *parent, void *childAfter, const char *className, const char *windowName)
{
    (void)parent;
    (void)childAfter;
    (void)className;
    (void)windowName;
    return 0;
}

int SetWindowText(void *hwnd, const char *text)
{
    (void)hwnd;
    (void)text;
    return 0;
}

int GetWindowText(void *hwnd, char *text, int maxCount)
{
    (void)hwnd;
    if (maxCount > 0)
        text[0] = 0;
    return 0;
}

int GetWindowTextLength(void *hwnd)
{
    (void)hwnd;
    return 0;
}

/* left, top, right, bottom */
int GetClientRect(void *hwnd, int32_t rect[4])
{
    (void)hwnd;
    memset(rect, 0, 4 * sizeof(int32_t));
    return 0;
}

void *SetFocus(void *hwnd)
{
    (void)hwnd;
    return 0;
}

/* lParam is an int, a long or a string: each travels in one register. */
intptr_t SendMessage(void *hwnd, unsigned msg, intptr_t wParam, intptr_t lParam)
{
    (void)hwnd;
    (void)msg;
    (void)wParam;
    (void)lParam;
    return 0;
}
