/*
 * Stand-in for user32.dll's FindWindow and SendMessage, so that BackupInfoParse's result message
 * to its host program runs under Mono, where there is no Windows. Mono loads it for "user32.dll"
 * as libuser32.so from LD_LIBRARY_PATH.
 *
 * A window here is a running stand-in host (91Assist.c): while it runs, it listens on the
 * abstract Unix socket named after the window class it owns. FindWindowW finds the window when
 * that socket answers; SendMessageW hands the message, its wParam and its text to the host and
 * returns the host's answer.
 */
#include <stddef.h>
#include <stdint.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define MAX_WINDOWS 16

static char window_classes[MAX_WINDOWS][100];
static int window_count;

/* UTF-16 from Mono's string marshalling, as UTF-8; returns the length written. */
static size_t to_utf8(const uint16_t *text, char *out, size_t size)
{
    size_t n = 0;
    for (; text && *text && n + 4 < size; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | c >> 6);
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | c >> 12);
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | c >> 18);
            out[n++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[n++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
    return n;
}

/* A connection to the host that owns the window class, or -1 when none runs. */
static int connect_window(const char *window_class)
{
    struct sockaddr_un address;
    size_t length = strlen(window_class);
    int fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0 || length + 1 > sizeof(address.sun_path))
        return -1;
    memset(&address, 0, sizeof(address));
    address.sun_family = AF_UNIX;
    memcpy(address.sun_path + 1, window_class, length);
    if (connect(fd, (struct sockaddr *)&address, (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 + length)) < 0) {
        close(fd);
        return -1;
    }
    return fd;
}

intptr_t FindWindowW(const uint16_t *class_name, const uint16_t *window_name)
{
    char window_class[100];
    (void)window_name;
    to_utf8(class_name, window_class, sizeof(window_class));
    int fd = connect_window(window_class);
    if (fd < 0)
        return 0;
    close(fd);
    for (int i = 0; i < window_count; i++)
        if (strcmp(window_classes[i], window_class) == 0)
            return i + 1;
    if (window_count == MAX_WINDOWS)
        return 0;
    strcpy(window_classes[window_count], window_class);
    return ++window_count;
}

/* Sends message, wParam and the text of lParam; returns the host's answer, 0 when it is gone. */
int32_t SendMessageW(intptr_t window, int32_t message, int32_t wparam, const uint16_t *lparam)
{
    static char buffer[65536];
    int32_t answer = 0;
    if (window < 1 || window > window_count)
        return 0;
    int fd = connect_window(window_classes[window - 1]);
    if (fd < 0)
        return 0;
    memcpy(buffer, &message, 4);
    memcpy(buffer + 4, &wparam, 4);
    size_t length = 8 + to_utf8(lparam, buffer + 8, sizeof(buffer) - 8);
    if (write(fd, buffer, length) == (ssize_t)length) {
        shutdown(fd, SHUT_WR);
        if (read(fd, &answer, 4) != 4)
            answer = 0;
    }
    close(fd);
    return answer;
}
