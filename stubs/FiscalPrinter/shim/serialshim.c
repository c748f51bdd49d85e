/*
 * Stand-in support, not part of the driver: lets Mono's SerialPort open a pseudo-terminal.
 *
 * When Mono's SerialPort opens a port it reads and sets the DTR and RTS modem lines. A
 * pseudo-terminal has no modem lines and answers those ioctl requests with ENOTTY, so Open
 * fails with "Inappropriate ioctl for device". This shim answers them as a port whose lines are
 * all cleared: reading gives 0 and setting succeeds. Every other request goes to the C library.
 *
 * Two ways to use it:
 *   LD_PRELOAD=libserialshim.so mono program.exe   (for a program started with it)
 *   serialshim_install()                           (from a running Mono process: points the
 *                                                   ioctl entry of libMonoPosixHelper at it)
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <link.h>
#include <stdarg.h>
#include <stdint.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/mman.h>
#include <unistd.h>

#if __SIZEOF_POINTER__ == 8
#define RELOCATION_SYMBOL(info) ELF64_R_SYM(info)
#else
#define RELOCATION_SYMBOL(info) ELF32_R_SYM(info)
#endif

typedef int (*ioctl_function)(int, unsigned long, ...);

static int forward_ioctl(int fd, unsigned long request, void *argument)
{
    static ioctl_function real_ioctl;
    if (!real_ioctl)
        real_ioctl = (ioctl_function)dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, argument);
    int modem_lines = request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC;
    if (result == -1 && errno == ENOTTY && modem_lines) {
        if (request == TIOCMGET)
            *(int *)argument = 0;
        return 0;
    }
    return result;
}

static int shim_ioctl(int fd, unsigned long request, ...)
{
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    return forward_ioctl(fd, request, argument);
}

int ioctl(int fd, unsigned long request, ...)
{
    va_list arguments;
    va_start(arguments, request);
    void *argument = va_arg(arguments, void *);
    va_end(arguments);
    return forward_ioctl(fd, request, argument);
}

/* Rewrites the PLT slot of ioctl in Mono's serial helper library to shim_ioctl. */
static int patch_helper(struct dl_phdr_info *info, size_t size, void *patched)
{
    (void)size;
    if (!strstr(info->dlpi_name, "libMonoPosixHelper"))
        return 0;

    const ElfW(Dyn) *dynamic = NULL;
    for (int i = 0; i < info->dlpi_phnum; i++)
        if (info->dlpi_phdr[i].p_type == PT_DYNAMIC)
            dynamic = (const ElfW(Dyn) *)(info->dlpi_addr + info->dlpi_phdr[i].p_vaddr);

    const ElfW(Rela) *relocations = NULL;
    size_t relocations_size = 0;
    const ElfW(Sym) *symbols = NULL;
    const char *names = NULL;
    for (; dynamic && dynamic->d_tag != DT_NULL; dynamic++) {
        if (dynamic->d_tag == DT_JMPREL)
            relocations = (const ElfW(Rela) *)dynamic->d_un.d_ptr;
        else if (dynamic->d_tag == DT_PLTRELSZ)
            relocations_size = dynamic->d_un.d_val;
        else if (dynamic->d_tag == DT_SYMTAB)
            symbols = (const ElfW(Sym) *)dynamic->d_un.d_ptr;
        else if (dynamic->d_tag == DT_STRTAB)
            names = (const char *)dynamic->d_un.d_ptr;
    }
    if (!relocations || !symbols || !names)
        return 0;

    long page = sysconf(_SC_PAGESIZE);
    for (size_t i = 0; i < relocations_size / sizeof(ElfW(Rela)); i++) {
        if (strcmp(names + symbols[RELOCATION_SYMBOL(relocations[i].r_info)].st_name, "ioctl") != 0)
            continue;
        void **slot = (void **)(info->dlpi_addr + relocations[i].r_offset);
        mprotect((void *)((uintptr_t)slot & ~(uintptr_t)(page - 1)), (size_t)page, PROT_READ | PROT_WRITE);
        *slot = (void *)shim_ioctl;
        *(int *)patched += 1;
    }
    return 0;
}

/* Returns how many ioctl entries were redirected; 0 means the helper library was not found. */
int serialshim_install(void)
{
    int patched = 0;
    dlopen("libMonoPosixHelper.so", RTLD_NOW);
    dl_iterate_phdr(patch_helper, &patched);
    return patched;
}
