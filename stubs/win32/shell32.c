/*
 * Stand-in for shell32.dll's SHAppBarMessage, which Mono does not have. Built by
 * notifierlib.csproj into libshell32.so next to notifierlib.dll, where Mono finds it for
 * DllImport("shell32.dll"). It answers for a taskbar docked at the bottom that is always on
 * top, so that cTaskbar's constructor succeeds and the notice goes to the bottom-right corner.
 */
#include <stdint.h>

#define ABM_GETSTATE 4
#define ABM_GETTASKBARPOS 5
#define ABE_BOTTOM 3
#define ABS_ALWAYSONTOP 2

typedef struct {
    uint32_t cbSize;
    void *hWnd;
    uint32_t uCallbackMessage;
    uint32_t uEdge;
    int32_t left, top, right, bottom;
    int32_t lParam;
} APPBARDATA;

intptr_t SHAppBarMessage(uint32_t message, APPBARDATA *data)
{
    switch (message) {
    case ABM_GETTASKBARPOS:
        data->uEdge = ABE_BOTTOM;
        return 1;
    case ABM_GETSTATE:
        return ABS_ALWAYSONTOP;
    default:
        return 0;
    }
}
