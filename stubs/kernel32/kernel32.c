/* Stand-in for the Windows API's Kernel32.dll under Mono: only QueryPerformanceCounter, which
   Project.aspx.cs calls to time each view, counting nanoseconds of the monotonic clock. */
#include <time.h>

int QueryPerformanceCounter(long long *ticks)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    *ticks = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}
