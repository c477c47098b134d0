/*
 * Stand-in for the vendor's separate calibration tool (QualityAdjust.exe), the program the
 * plug-in starts and that talks to the plug-in's TCP server. Built as an ELF program named
 * QualityAdjust.exe.
 *
 * 1. Prints its command-line arguments and its working folder.
 * 2. Finds ImageEqualityAddress.ini (one line "ip:port"). Rule, first that exists wins:
 *      $IQE_CONFIG_FOLDER/ImageEqualityAddress.ini            (when the variable is set)
 *      <own folder>/../../../Config/ImageEqualityAddress.ini  (the host's Config folder, seen
 *                                         from <host>/LCTQuality/QualityAdjust/QualityAdjust/)
 *      ./Config/ImageEqualityAddress.ini                       (relative to the working folder)
 *    Every path tried is printed. No file, or no usable port in it, means port 8899 (the
 *    server's own default). The ip part is printed but not used.
 * 3. Connects to 127.0.0.1:port (always loopback).
 * 4. For each line of standard input (trailing CR/LF removed, empty lines skipped) sends one
 *    frame in a single send(): a 4-byte little-endian header holding the line's byte count +
 *    the line's bytes (a JSON command such as {"cmd":30}). Frames are spaced by
 *    IQE_SEND_GAP_MS milliseconds (default 200).
 * 5. A reader thread prints every reply frame: a 4-byte little-endian length (the UTF-8 byte
 *    count), then that many bytes of UTF-8 JSON. Each reply is printed on its own line as
 *    "reply: <json>" and stdout is flushed.
 * 6. After standard input ends it stays connected and keeps printing replies until it is killed
 *    or the server closes the connection (then it prints that and exits with status 0).
 * Diagnostics go to stdout prefixed "QualityAdjust:"; exit status 1 when it cannot connect.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <errno.h>
#include <limits.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

#define DEFAULT_PORT 8899
#define INI_NAME "ImageEqualityAddress.ini"

static pthread_mutex_t out_lock = PTHREAD_MUTEX_INITIALIZER;

static void say(const char *fmt, ...) __attribute__((format(printf, 1, 2)));

static void say(const char *fmt, ...)
{
    va_list ap;
    pthread_mutex_lock(&out_lock);
    fputs("QualityAdjust: ", stdout);
    va_start(ap, fmt);
    vprintf(fmt, ap);
    va_end(ap);
    fputc('\n', stdout);
    fflush(stdout);
    pthread_mutex_unlock(&out_lock);
}

/* Reads exactly n bytes; 0 on success, -1 on close or error. */
static int read_full(int fd, void *buf, size_t n)
{
    unsigned char *p = buf;
    while (n > 0) {
        ssize_t r = recv(fd, p, n, 0);
        if (r == 0) return -1;
        if (r < 0) {
            if (errno == EINTR) continue;
            return -1;
        }
        p += r;
        n -= (size_t)r;
    }
    return 0;
}

static void *reader(void *arg)
{
    int fd = *(int *)arg;
    for (;;) {
        unsigned char hdr[4];
        if (read_full(fd, hdr, 4) != 0) break;
        unsigned long len = (unsigned long)hdr[0] | ((unsigned long)hdr[1] << 8) |
                            ((unsigned long)hdr[2] << 16) | ((unsigned long)hdr[3] << 24);
        if (len > 64UL * 1024 * 1024) {
            say("reply length %lu is not plausible, stopping", len);
            break;
        }
        char *text = malloc(len + 1);
        if (!text) break;
        int ok = read_full(fd, text, len) == 0;
        text[ok ? len : 0] = '\0';
        pthread_mutex_lock(&out_lock);
        printf("reply: %s\n", text);
        fflush(stdout);
        pthread_mutex_unlock(&out_lock);
        free(text);
        if (!ok) break;
    }
    say("server closed the connection");
    exit(0);
    return NULL;
}

static int try_ini(const char *folder, char *ip, size_t iplen, int *port)
{
    char path[PATH_MAX + 64];
    snprintf(path, sizeof path, "%s%s%s", folder,
             (folder[0] && folder[strlen(folder) - 1] == '/') ? "" : "/", INI_NAME);
    FILE *f = fopen(path, "r");
    if (!f) {
        say("looked for %s: not there", path);
        return 0;
    }
    char line[512] = "";
    if (!fgets(line, sizeof line, f)) line[0] = '\0';
    fclose(f);
    line[strcspn(line, "\r\n")] = '\0';
    say("read %s: \"%s\"", path, line);
    char *colon = strrchr(line, ':');
    if (colon) {
        *colon = '\0';
        char *end;
        long p = strtol(colon + 1, &end, 10);
        if (end != colon + 1 && p > 0 && p < 65536) {
            snprintf(ip, iplen, "%s", line);
            *port = (int)p;
            return 1;
        }
    }
    say("no usable port in %s, using %d", path, DEFAULT_PORT);
    *port = DEFAULT_PORT;
    return 1;
}

int main(int argc, char **argv)
{
    char cwd[PATH_MAX], self[PATH_MAX], folder[PATH_MAX + 32], ip[256] = "127.0.0.1";
    int port = DEFAULT_PORT, found = 0;

    for (int i = 0; i < argc; i++) say("argv[%d] = %s", i, argv[i]);
    say("working folder: %s", getcwd(cwd, sizeof cwd) ? cwd : "(unknown)");

    const char *env = getenv("IQE_CONFIG_FOLDER");
    if (env && *env) found = try_ini(env, ip, sizeof ip, &port);
    if (!found) {
        ssize_t n = readlink("/proc/self/exe", self, sizeof self - 1);
        if (n > 0) {
            self[n] = '\0';
            char *slash = strrchr(self, '/');
            if (slash) *slash = '\0';
            snprintf(folder, sizeof folder, "%s/../../../Config", self);
            found = try_ini(folder, ip, sizeof ip, &port);
        }
    }
    if (!found) found = try_ini("./Config", ip, sizeof ip, &port);
    if (!found) say("no %s found, using port %d", INI_NAME, DEFAULT_PORT);

    int fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) {
        say("socket: %s", strerror(errno));
        return 1;
    }
    struct sockaddr_in addr;
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons((unsigned short)port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    say("connecting to 127.0.0.1:%d (file said %s)", port, ip);
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) != 0) {
        say("connect: %s", strerror(errno));
        return 1;
    }
    int one = 1;
    setsockopt(fd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof one);
    say("connected");

    pthread_t th;
    if (pthread_create(&th, NULL, reader, &fd) != 0) {
        say("cannot start the reader thread");
        return 1;
    }

    long gap_ms = 200;
    const char *gap = getenv("IQE_SEND_GAP_MS");
    if (gap && *gap) gap_ms = strtol(gap, NULL, 10);
    if (gap_ms < 0) gap_ms = 0;

    char *line = NULL;
    size_t linecap = 0;
    ssize_t n;
    while ((n = getline(&line, &linecap, stdin)) >= 0) {
        while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r')) line[--n] = '\0';
        if (n == 0) continue;
        unsigned char *frame = malloc((size_t)n + 4);
        if (!frame) break;
        frame[0] = (unsigned char)n;
        frame[1] = (unsigned char)(n >> 8);
        frame[2] = (unsigned char)(n >> 16);
        frame[3] = (unsigned char)(n >> 24);
        memcpy(frame + 4, line, (size_t)n);
        size_t off = 0, total = (size_t)n + 4;
        while (off < total) {
            ssize_t w = send(fd, frame + off, total - off, MSG_NOSIGNAL);
            if (w < 0) {
                if (errno == EINTR) continue;
                say("send: %s", strerror(errno));
                free(frame);
                free(line);
                return 1;
            }
            off += (size_t)w;
        }
        free(frame);
        say("sent %s", line);
        struct timespec ts = { gap_ms / 1000, (gap_ms % 1000) * 1000000L };
        while (nanosleep(&ts, &ts) != 0 && errno == EINTR) {}
    }
    free(line);
    say("standard input ended; staying connected");
    for (;;) pause();
}
