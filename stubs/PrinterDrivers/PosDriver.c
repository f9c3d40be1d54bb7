/* Stand-in for the cash drawer and pole display driver PosDriver.dll: writes each call it receives to a text file. */
/* The file is $POS_STANDIN_OUTPUT, else printer-output.txt beside the program; strings are written as received (ANSI). */
/* Declared as 004's PrintObject.cs (BillPrint) calls them: stdcall, ANSI char*, no results. */
#include "standin_output.h"

/* Hides the driver's pages before its settings dialog is shown. */
__declspec(dllexport) void WINAPI HidePage(int APageNum)
{
    put("HidePage %d", APageNum);
}

/* The driver's settings dialog; the stand-in has no settings. */
__declspec(dllexport) void WINAPI ShowPosCfg(int handle)
{
    put("ShowPosCfg %d", handle);
}

/* Opens the cash drawer. */
__declspec(dllexport) void WINAPI PosOpenCashBox(void)
{
    put("PosOpenCashBox");
}

/* Shows an amount of the given type on the pole display. */
__declspec(dllexport) void WINAPI PosScreenOut(int type, const char *money)
{
    put("PosScreenOut %d %s", type, money ? money : "");
}
