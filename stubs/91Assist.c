/*
 * Stand-in for the desktop host program that starts BackupInfoParse and waits for its result.
 * It runs under the process name that BackupInfoParse looks for, owns the window class that it
 * looks up (as an abstract Unix socket of that name, see user32.c) and prints the text of each
 * message it is sent, one a line. It answers each message with 1, as a window does WM_SETTEXT.
 * It runs until it is stopped.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define WINDOW_CLASS "91Helper_112233445566778899"

int main(void)
{
    static char buffer[65536 + 1];
    struct sockaddr_un address;
    int server = socket(AF_UNIX, SOCK_STREAM, 0);
    memset(&address, 0, sizeof(address));
    address.sun_family = AF_UNIX;
    memcpy(address.sun_path + 1, WINDOW_CLASS, strlen(WINDOW_CLASS));
    if (server < 0
        || bind(server, (struct sockaddr *)&address, (socklen_t)(offsetof(struct sockaddr_un, sun_path) + 1 + strlen(WINDOW_CLASS))) < 0
        || listen(server, 8) < 0) {
        perror("91Assist");
        return 1;
    }
    for (;;) {
        int client = accept(server, NULL, NULL);
        if (client < 0)
            continue;
        size_t length = 0;
        ssize_t n;
        while (length < sizeof(buffer) - 1 && (n = read(client, buffer + length, sizeof(buffer) - 1 - length)) > 0)
            length += (size_t)n;
        /* FindWindow only looks: a connection that sends nothing is no message. */
        if (length >= 8) {
            int32_t answer = 1;
            buffer[length] = 0;
            printf("%s\n", buffer + 8);
            fflush(stdout);
            if (write(client, &answer, 4) != 4)
                perror("91Assist");
        }
        close(client);
    }
}
