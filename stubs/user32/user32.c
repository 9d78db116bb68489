/* Stand-in for Windows' user32 (FindWindow, SetWindowText): one window holding a title. */
#include <stdint.h>
#include <string.h>

#define WINDOW ((intptr_t)1)

static char title[256];

/* Host side: the window's title as the player opens it (the product name). */
void HostSetWindowTitle(const char *text)
{
    strncpy(title, text ? text : "", sizeof title - 1);
}

/* Finds the one window (class "UnityWndClass") by its title; NULL matches any. */
intptr_t FindWindow(const char *className, const char *windowName)
{
    if (className && strcmp(className, "UnityWndClass") != 0)
        return 0;
    if (windowName && strcmp(windowName, title) != 0)
        return 0;
    return WINDOW;
}

int SetWindowText(intptr_t hwnd, const char *text)
{
    if (hwnd != WINDOW)
        return 0;
    HostSetWindowTitle(text);
    return 1;
}
