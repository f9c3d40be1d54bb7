/* Stand-in for the receipt printer's driver BillPrint.dll: writes each call it receives to a text file instead of printing. */
/* The file is $POS_STANDIN_OUTPUT, else printer-output.txt beside the program; strings are written as received (ANSI). */
/* Declared as 004's PrintObject.cs (BillPrint) calls them: stdcall, ANSI char*, 4-byte BOOL. */
#include "standin_output.h"

/* Design mode flag, set before PosPrint opens a report in the designer. */
__declspec(dllexport) BOOL WINAPI SetFromCarpaOcx(BOOL isFromCarpaOcx)
{
    put("SetFromCarpaOcx %d", isFromCarpaOcx);
    return TRUE;
}

/* The slip's data: the JSON of BillPrint.Get...DataJson. */
__declspec(dllexport) BOOL WINAPI LoadDataFromJson(const char *sData)
{
    put("LoadDataFromJson %s", sData ? sData : "");
    return TRUE;
}

/* Prints (isDesign 0) or designs (isDesign 1) the report of that name with the data loaded last. */
__declspec(dllexport) BOOL WINAPI PosPrint(const char *filename, BOOL isDesign)
{
    put("PosPrint %s %s", filename ? filename : "", isDesign ? "design" : "print");
    return TRUE;
}
