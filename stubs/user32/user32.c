/* Stand-in for the two Windows input calls (user32.dll) that the add-in's SendKey makes. The stand-in
 * desktop holds only the host's window, so SetForegroundWindow always succeeds; SendInput records each
 * keyboard event (virtual-key code, down or up) on standard error and, where USER32_KEYS_FILE names a
 * file, as one line appended to it. Mono reaches it through the <dllmap> in MediaBrowserWS.dll.config. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define INPUT_KEYBOARD 1
#define KEYEVENTF_KEYUP 2

int SetForegroundWindow(void *window)
{
    return 1;
}

/* Each record is the INPUT type, then (where pointers align the union: offset 8 on 64-bit, 4 on 32-bit)
 * the keyboard record: wVk (16 bits), wScan (16 bits), dwFlags (32 bits). */
unsigned int SendInput(unsigned int count, const unsigned char *inputs, int size)
{
    const char *path = getenv("USER32_KEYS_FILE");
    FILE *file = path ? fopen(path, "a") : NULL;
    const unsigned char *keyboard;
    unsigned int i;
    uint32_t type, flags;
    uint16_t key;

    for (i = 0; i < count; i++) {
        type = *(const uint32_t *)(inputs + i * size);
        if (type != INPUT_KEYBOARD)
            continue;
        keyboard = inputs + i * size + sizeof(void *);
        key = *(const uint16_t *)keyboard;
        flags = *(const uint32_t *)(keyboard + 4);
        fprintf(stderr, "[user32] key 0x%02X %s\n", key, flags & KEYEVENTF_KEYUP ? "up" : "down");
        if (file)
            fprintf(file, "0x%02X %s\n", key, flags & KEYEVENTF_KEYUP ? "up" : "down");
    }
    if (file)
        fclose(file);
    return count;
}
