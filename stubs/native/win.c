/* Stand-in for the Windows DLLs that 003_App calls (Wtsapi32, vdp_rdpvcbridge, user32, advapi32):
 * one local session, whose client speaks the Remote Desktop protocol when SCAN_CHANNEL is set; a
 * virtual channel is a connection to the local socket that variable names (no variable or no
 * listener: the open fails, as with no client-side host), announced by its name and a newline; a
 * read that times out succeeds with no bytes, one on a closed channel fails; no clipboard viewer
 * chain; account lookups answer for this machine's user. */
#include <errno.h>
#include <poll.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

typedef struct { int32_t id; const char *name; int32_t state; } session_info;

void *WTSOpenServer(const char *name) { (void)name; return (void *)1; }
void WTSCloseServer(void *server) { (void)server; }
void WTSFreeMemory(void *memory) { free(memory); }
void VDP_FreeMemory(void *memory) { WTSFreeMemory(memory); }

int WTSEnumerateSessions(void *server, int reserved, int version, void **info, int *count)
{
    session_info *s = malloc(sizeof(session_info) + 8);
    s->id = 1;
    s->name = strcpy((char *)(s + 1), "Console");
    s->state = 0; /* active */
    *info = s;
    *count = 1;
    return 1;
}

/* The classes the code asks for: strings for names and folders, 4-byte numbers for the rest. */
int WTSQuerySessionInformation(void *server, int session, int cls, void **buffer, uint32_t *bytes)
{
    const char *text = NULL;
    switch (cls) {
    case 5: text = getenv("USER") ? getenv("USER") : "user"; break; /* user name */
    case 6: text = "Console"; break;                               /* station */
    case 7: case 10: text = "localhost"; break;                   /* domain, client name */
    case 0: case 1: case 2: case 11: text = ""; break;              /* programs, folders */
    }
    if (text) {
        *bytes = strlen(text) + 1;
        *buffer = strcpy(malloc(*bytes), text);
    } else {
        int32_t *value = malloc(4);
        *value = cls == 4 ? session : cls == 16 && getenv("SCAN_CHANNEL") ? 2 : 0;
        *buffer = value;
        *bytes = 4;
    }
    return 1;
}

void *WTSVirtualChannelOpen(void *server, int session, const char *name)
{
    const char *path = getenv("SCAN_CHANNEL");
    struct sockaddr_un address = { .sun_family = AF_UNIX };
    int fd;
    if (!path || !*path || strlen(path) >= sizeof address.sun_path) return NULL;
    strcpy(address.sun_path, path);
    fd = socket(AF_UNIX, SOCK_STREAM, 0);
    if (fd < 0) return NULL;
    if (connect(fd, (struct sockaddr *)&address, sizeof address) != 0) { close(fd); return NULL; }
    if (send(fd, name, strlen(name), MSG_NOSIGNAL) < 0 || send(fd, "\n", 1, MSG_NOSIGNAL) < 0) { close(fd); return NULL; }
    return (void *)(intptr_t)(fd + 1);
}

int WTSVirtualChannelQuery(void *channel, int cls, void **buffer, int *bytes)
{
    intptr_t *handle = malloc(sizeof(intptr_t));
    *handle = (intptr_t)channel - 1;
    *buffer = handle;
    *bytes = sizeof(intptr_t);
    return 1;
}

int WTSVirtualChannelWrite(void *channel, const unsigned char *data, int length, int *written)
{
    ssize_t n = send((int)((intptr_t)channel - 1), data, length, MSG_NOSIGNAL);
    *written = n < 0 ? 0 : (int)n;
    return n >= 0;
}

int WTSVirtualChannelRead(void *channel, int timeout, unsigned char *data, int size, int *read)
{
    struct pollfd p = { .fd = (int)((intptr_t)channel - 1), .events = POLLIN };
    ssize_t n = 0;
    *read = 0;
    if (poll(&p, 1, timeout) == 0) return 1;
    n = recv(p.fd, data, size, 0);
    if (n <= 0) return 0;
    *read = (int)n;
    return 1;
}

int WTSVirtualChannelClose(void *channel) { return close((int)((intptr_t)channel - 1)) == 0; }

void *VDP_VirtualChannelOpen(void *server, int session, const char *name) { return WTSVirtualChannelOpen(server, session, name); }
int VDP_VirtualChannelQuery(void *c, int cls, void **b, int *n) { return WTSVirtualChannelQuery(c, cls, b, n); }
int VDP_VirtualChannelWrite(void *c, const unsigned char *d, int l, int *w) { return WTSVirtualChannelWrite(c, d, l, w); }
int VDP_VirtualChannelRead(void *c, int t, unsigned char *d, int s, int *r) { return WTSVirtualChannelRead(c, t, d, s, r); }
int VDP_VirtualChannelClose(void *c) { return WTSVirtualChannelClose(c); }

int SetClipboardViewer(int window) { (void)window; return 0; }
int ChangeClipboardChain(void *remove, void *next) { return 1; }
int SendMessage(void *window, int message, void *wparam, void *lparam) { return 0; }
int SendMessageW(void *window, int message, void *wparam, void *lparam) { return 0; }

/* The account's SID is S-1-5-21-<machine>-<machine>-<machine>-<uid>, the domain the host name;
 * a call with too small buffers reports the sizes and fails with ERROR_INSUFFICIENT_BUFFER. */
int LookupAccountName(const char *system, const char *account, unsigned char *sid, int *sidLength,
                      char *domain, int *domainLength, int *use)
{
    char host[256] = "localhost";
    uint32_t sub[5] = { 21, 0, 0, 0, (uint32_t)getuid() };
    int hostLength;
    gethostname(host, sizeof host - 1);
    hostLength = (int)strlen(host);
    if (!sid || *sidLength < 28 || !domain || *domainLength <= hostLength) {
        *sidLength = 28;
        *domainLength = hostLength + 1;
        errno = 122;
        return 0;
    }
    for (const char *c = host; *c; c++) sub[1 + (c - host) % 3] = sub[1 + (c - host) % 3] * 31 + (unsigned char)*c;
    memset(sid, 0, 28);
    sid[0] = 1; sid[1] = 5; sid[7] = 5;
    memcpy(sid + 8, sub, sizeof sub);
    strcpy(domain, host);
    *sidLength = 28;
    *domainLength = hostLength;
    *use = 1; /* a user */
    return 1;
}
