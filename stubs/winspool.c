/* Stand-in for the Windows print spooler (winspool.drv): a printer is a file holding its driver's name in
   $WINSPOOL_STUB_DIR/printers (default /tmp/winspool-stub); errno is what .NET reads as the last Win32 error. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef unsigned short WCHAR; /* .NET passes UTF-16 */
typedef struct { WCHAR *pServerName, *pPrinterName, *pShareName, *pPortName, *pDriverName; } PRINTER_INFO_2;

/* Makes the root's folder sub; returns its path, or that of the ASCII name in it. */
static char *folder(const char *sub, const WCHAR *name)
{
    const char *root = getenv("WINSPOOL_STUB_DIR");
    char *path = malloc(4096);
    int n = snprintf(path, 4096, "%s", root ? root : "/tmp/winspool-stub");
    mkdir(path, 0755);
    n += snprintf(path + n, 4096 - n, "/%s", sub);
    mkdir(path, 0755);
    if (name)
        for (path[n++] = '/'; *name && n < 4095; )
            path[n++] = (char)*name++;
    path[n] = 0;
    return path;
}

int GetPrinterDriverDirectoryW(WCHAR *pName, WCHAR *pEnvironment, unsigned Level, WCHAR *pDriverDirectory, unsigned cbBuf, unsigned *pcbNeeded)
{
    char *path = folder("drivers", NULL);
    int i = strlen(path);
    *pcbNeeded = (i + 1) * sizeof(WCHAR);
    if (cbBuf < *pcbNeeded)
        errno = 122; /* ERROR_INSUFFICIENT_BUFFER */
    else
        for (; i >= 0; i--)
            pDriverDirectory[i] = path[i];
    free(path);
    return cbBuf >= *pcbNeeded;
}

void *AddPrinterW(WCHAR *pName, unsigned Level, PRINTER_INFO_2 *pPrinter)
{
    char *path = folder("printers", pPrinter->pPrinterName);
    FILE *file = fopen(path, "wx");
    if (!file)
    {
        errno = errno == EEXIST ? 1802 : errno; /* ERROR_PRINTER_ALREADY_EXISTS */
        free(path);
        return NULL;
    }
    for (WCHAR *c = pPrinter->pDriverName; *c; c++)
        fputc(*c, file);
    fclose(file);
    return path;
}

int OpenPrinterW(WCHAR *pPrinterName, void **phPrinter, void *pDefault)
{
    *phPrinter = folder("printers", pPrinterName);
    if (access(*phPrinter, F_OK) == 0)
        return 1;
    free(*phPrinter);
    errno = 1801; /* ERROR_INVALID_PRINTER_NAME */
    return 0;
}

int DeletePrinter(void *hPrinter)
{
    return unlink(hPrinter) == 0;
}

int ClosePrinter(void *hPrinter)
{
    free(hPrinter);
    return 1;
}
