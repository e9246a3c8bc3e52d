/*
 * Stand-in for the two Kernel32 functions the program calls, for Mono on Linux:
 *  - GetModuleFileName: the full path of the running program's own .exe (the first argument of
 *    the process that ends in ".exe"), written as UTF-16LE like the Unicode Windows call;
 *  - GetDriveType: DRIVE_FIXED (3) for a root that exists, DRIVE_NO_ROOT_DIR (1) otherwise.
 */
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

int GetModuleFileName(void *module, unsigned char *path, int pathlen)
{
    char cmdline[8192], full[PATH_MAX];
    const char *exe = NULL;
    size_t n, i;
    int chars = 0;
    FILE *f = fopen("/proc/self/cmdline", "rb");

    (void)module;
    if (f == NULL)
        return 0;
    n = fread(cmdline, 1, sizeof(cmdline) - 1, f);
    fclose(f);
    cmdline[n] = '\0';
    for (i = 0; i < n; i += strlen(cmdline + i) + 1) {
        size_t len = strlen(cmdline + i);
        if (len > 4 && strcasecmp(cmdline + i + len - 4, ".exe") == 0) {
            exe = cmdline + i;
            break;
        }
    }
    if (exe == NULL || realpath(exe, full) == NULL)
        return 0;
    /* The buffer holds pathlen UTF-16 characters, one of them the terminator. */
    for (i = 0; full[i] != '\0' && (int)(i + 1) < pathlen; i++) {
        path[2 * i] = (unsigned char)full[i];
        path[2 * i + 1] = 0;
        chars++;
    }
    path[2 * chars] = 0;
    path[2 * chars + 1] = 0;
    return chars;
}

unsigned int GetDriveType(const char *root)
{
    struct stat st;
    return (root != NULL && stat(root, &st) == 0 && S_ISDIR(st.st_mode)) ? 3 : 1;
}
