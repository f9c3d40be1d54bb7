/* Shared by the driver stand-ins BillPrint.c and PosDriver.c: put() appends one line to $POS_STANDIN_OUTPUT, else */
/* printer-output.txt beside the program. */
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
