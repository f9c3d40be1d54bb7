/* Stand-in for the receipt printer's driver BillPrint.dll: writes each call it receives to a text file instead of printing. */
/* The file is $POS_STANDIN_OUTPUT, else printer-output.txt beside the program; strings are written as received (ANSI). */
/* Declared as 004's PrintObject.cs (BillPrint) calls them: stdcall, ANSI char*, 4-byte BOOL. */
#include <windows.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static void put(const char *fmt, ...)
{
    char path[MAX_PATH + 32];
    const char *env = getenv("POS_STANDIN_OUTPUT");
    if (env && *env)
    {
        lstrcpynA(path, env, MAX_PATH);
    }
    else
    {
        GetModuleFileNameA(NULL, path, MAX_PATH);
        char *slash = strrchr(path, '\\');
        strcpy(slash ? slash + 1 : path, "printer-output.txt");
    }
    FILE *f = fopen(path, "a");
    if (!f)
    {
        return;
    }
    va_list ap;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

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
