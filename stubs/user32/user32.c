/* Stand-in for Windows' user32.dll: the two window calls that Localizator makes, and GetWindowText
   so that the start can show the title it was given. There is no window here: it keeps the title. */
#include <stdint.h>

static uint16_t title[512];

void *FindWindow(const uint16_t *className, const uint16_t *windowName)
{
    (void)className;
    (void)windowName;
    return (void *)1;
}

int SetWindowText(void *window, const uint16_t *text)
{
    int i = 0;
    (void)window;
    if (text != 0)
        for (; text[i] != 0 && i < 511; i++)
            title[i] = text[i];
    title[i] = 0;
    return 1;
}

int GetWindowText(void *window, uint16_t *buffer, int maxCount)
{
    int i = 0;
    (void)window;
    for (; title[i] != 0 && i < maxCount - 1; i++)
        buffer[i] = title[i];
    if (maxCount > 0)
        buffer[i] = 0;
    return i;
}
