/* Stand-in for CUIProcX64.dll, which comes with the display drivers of the two-screen device
   that the program was made for. Introduction.GetDisplayCount calls current_screen_count():
   here it is the number of monitors that Windows reports. */
#include <windows.h>

__declspec(dllexport) int current_screen_count(void)
{
    return GetSystemMetrics(SM_CMONITORS);
}
