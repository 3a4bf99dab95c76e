/* Stands for the one Windows user32 call the ArcMap line makes at run time (005 TWin32API.SetWindowLong,
   used to give the identify window its owner). Mono finds this library as "user32.dll" beside the
   assemblies. A window value is remembered per window and index; the previous value is returned (0 at
   first), as on Windows. No window manager is told: owner windows are plain behaviour here. */
#define SLOTS 256
static struct { int hwnd, index; int value; } slots[SLOTS];
static int used;

long SetWindowLong(int hWnd, int nIndex, int dwNewLong)
{
    int i;
    for (i = 0; i < used; i++)
        if (slots[i].hwnd == hWnd && slots[i].index == nIndex) {
            long old = slots[i].value;
            slots[i].value = dwNewLong;
            return old;
        }
    if (used < SLOTS) {
        slots[used].hwnd = hWnd; slots[used].index = nIndex; slots[used].value = dwNewLong;
        used++;
    }
    return 0;
}
