/*
 * Stand-in for the modem-control lines (DTR, RTS, CTS, ...) of a serial port on a pseudo-terminal.
 * Linux ptys have none, so TIOCMGET/TIOCMSET fail on them and Mono's SerialPort.Open gives up.
 * Preloaded into mono (LD_PRELOAD=PtySerial.so), it answers those requests on a pty from a value
 * it keeps, so that a pty pair made by socat can stand in for the cable to a serial device (the
 * light box). Every other request goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int s_Lines[1024];

__attribute__((visibility("default"))) int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list args;
	int *lines, result;

	va_start(args, request);
	lines = va_arg(args, int *);
	va_end(args);
	if (real_ioctl == NULL)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	result = real_ioctl(fd, request, lines);
	if (result == -1 && (errno == ENOTTY || errno == EINVAL) && fd >= 0 && fd < 1024 && isatty(fd))
	{
		switch (request)
		{
		case TIOCMGET: *lines = s_Lines[fd]; return 0;
		case TIOCMSET: s_Lines[fd] = *lines; return 0;
		case TIOCMBIS: s_Lines[fd] |= *lines; return 0;
		case TIOCMBIC: s_Lines[fd] &= ~*lines; return 0;
		}
	}
	return result;
}
