/*
 * Stand-in for KERNEL32.DLL under Mono on Linux: the functions the project calls through
 * [DllImport("KERNEL32.DLL")]. Built by Native.csproj into bin/libKernel32.so; ObroTo.dll.config
 * maps the DLL name to it.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <string.h>
#include <unistd.h>

typedef void *(*mono_get_main_fn)(void);
typedef void *(*mono_get_image_fn)(void *);
typedef const char *(*mono_image_filename_fn)(void *);

/* Full path of the program Mono runs (its main .exe assembly); the host executable when there is
   none. */
static const char *main_program_path(char *buf, size_t size)
{
    mono_get_main_fn get_main = (mono_get_main_fn)dlsym(RTLD_DEFAULT, "mono_assembly_get_main");
    mono_get_image_fn get_image = (mono_get_image_fn)dlsym(RTLD_DEFAULT, "mono_assembly_get_image");
    mono_image_filename_fn get_filename = (mono_image_filename_fn)dlsym(RTLD_DEFAULT, "mono_image_get_filename");

    if (get_main && get_image && get_filename) {
        void *assembly = get_main();
        if (assembly) {
            const char *name = get_filename(get_image(assembly));
            if (name && realpath(name, buf))
                return buf;
        }
    }
    ssize_t len = readlink("/proc/self/exe", buf, size - 1);
    buf[len > 0 ? len : 0] = '\0';
    return buf;
}

/*
 * GetModuleFileName(NULL, path, ref pathlen) as ObroTo.BrinoTro declares it: writes the running
 * program's path as UTF-16LE with a terminating zero into path, whose length in bytes is *pathlen,
 * and returns the number of characters written (without the zero). Other modules are not known
 * here and give 0.
 */
int GetModuleFileName(void *hmodule, unsigned char *path, int *pathlen)
{
    char utf8[PATH_MAX];
    int capacity = (pathlen && *pathlen > 0) ? *pathlen / 2 : 0;
    int count = 0;

    if (hmodule != NULL || path == NULL || capacity == 0)
        return 0;

    const unsigned char *s = (const unsigned char *)main_program_path(utf8, sizeof utf8);
    while (*s) {
        unsigned int c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more ? (0x3F >> more) : 0x7F;
        while (more-- > 0 && (*s & 0xC0) == 0x80)
            c = (c << 6) | (*s++ & 0x3F);
        if (c >= 0x10000) {
            if (count + 2 >= capacity)
                break;
            c -= 0x10000;
            unsigned int hi = 0xD800 | (c >> 10), lo = 0xDC00 | (c & 0x3FF);
            path[2 * count] = hi & 0xFF; path[2 * count + 1] = hi >> 8; count++;
            path[2 * count] = lo & 0xFF; path[2 * count + 1] = lo >> 8; count++;
        } else {
            if (count + 1 >= capacity)
                break;
            path[2 * count] = c & 0xFF; path[2 * count + 1] = c >> 8; count++;
        }
    }
    path[2 * count] = 0;
    path[2 * count + 1] = 0;
    return count;
}
