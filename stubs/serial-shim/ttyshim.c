/*
 * Stand-in for the modem-control lines of a serial device: Mono's SerialPort sets DTR/RTS when it opens a port,
 * and a pseudo-terminal has no such lines, so the ioctl fails with ENOTTY ("Inappropriate ioctl for device").
 * Preloaded into the library's process (LD_PRELOAD=.../libttyshim.so), this ioctl lets TIOCMBIS, TIOCMBIC,
 * TIOCMSET and TIOCMGET succeed where the device says ENOTTY/EINVAL; every other call goes through unchanged.
 * Built by stubs/start.sh: gcc -shared -fPIC -o libttyshim.so ttyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    int modem = request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET;
    if (result == -1 && modem && (errno == ENOTTY || errno == EINVAL)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        errno = 0;
        return 0;
    }
    return result;
}
