/*
 * Stand-in for the Windows DLLs that ProtocolUtil and ScreenSaver call (winmm.dll, kernel32.dll,
 * user32.dll), which these machines do not have. DiagnoseFramework.dll.config maps the three DLL
 * names to the library built from this file. Each call does what the Windows call does, for this
 * process only.
 */
#include <stdint.h>
#include <time.h>

#define SPI_GETSCREENSAVEACTIVE 0x0010
#define SPI_SETSCREENSAVEACTIVE 0x0011

static uint32_t execution_state;
static int32_t screen_saver_active = 1;

/* Milliseconds from a monotonic clock, wrapping like the Windows count. */
int32_t timeGetTime(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (int32_t)(uint32_t)((uint64_t)now.tv_sec * 1000u + (uint64_t)now.tv_nsec / 1000000u);
}

/* TIMERR_NOERROR: the timer resolution needs no change here. */
int32_t timeBeginPeriod(int32_t period)
{
    (void)period;
    return 0;
}

int32_t timeEndPeriod(int32_t period)
{
    (void)period;
    return 0;
}

/* Keeps the flags and returns the ones set before. */
uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = execution_state;
    execution_state = flags;
    return previous;
}

/* Keeps the screen-saver flag and answers it; other actions are accepted and ignored. */
int32_t SystemParametersInfo(uint32_t action, uint32_t param, void *value, uint32_t winIni)
{
    (void)winIni;
    if (action == SPI_SETSCREENSAVEACTIVE)
        screen_saver_active = param != 0;
    else if (action == SPI_GETSCREENSAVEACTIVE && value)
        *(int32_t *)value = screen_saver_active;
    return 1;
}
