/* Stand-in for Windows' kernel32 on Linux, for the tests only: the three calls CalneMex's
 * DLLWrapper makes (LoadLibrary, GetProcAddress, FreeLibrary), over dlopen, dlsym and dlclose.
 * A '\' in a library path is read as '/'. */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

void *LoadLibrary(const char *path)
{
    char *unix_path = strdup(path);
    for (char *c = unix_path; *c; c++)
        if (*c == '\\')
            *c = '/';
    void *module = dlopen(unix_path, RTLD_NOW | RTLD_LOCAL);
    free(unix_path);
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
