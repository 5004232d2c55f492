/*
 * Stand-in for the Windows kernel32 API under Mono on Linux: Windows itself can't be had here.
 * It exports only the functions the code calls. Named semaphores, events and file mappings are
 * real and shared across processes: each is a file in /dev/shm (or /tmp), and every open handle
 * holds a shared flock on it, so a name exists exactly while some process holds a handle to it.
 * Creating an existing name reports ERROR_ALREADY_EXISTS (183) as Windows does. The rest does
 * the plainest thing that lets the code run.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;

/* A handle points at this. Mono reads a wait handle's first int as its own handle type, and 0
 * makes Mono's close of a SafeWaitHandle wrapping it a no-op; CloseHandle here frees it. */
typedef struct Obj {
    int mono_type, fd;
    char kind; /* 's' semaphore, 'e' event, 'm' mapping, 'v' mapped view, 'p' process */
    void *addr;
    size_t size;
    struct Obj *next;
    char path[64];
} Obj;

static Obj *objs;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static __thread DWORD last_error;

/* Mono reads errno after a SetLastError call as the Win32 error; a success keeps the old one. */
static void err(DWORD e) { last_error = e; }
#define RET(v) do { errno = last_error; return v; } while (0)

DWORD GetLastError(void) { return last_error; }

static Obj *add(char kind, int fd)
{
    Obj *o = calloc(1, sizeof *o);
    o->kind = kind; o->fd = fd;
    pthread_mutex_lock(&lock); o->next = objs; objs = o; pthread_mutex_unlock(&lock);
    return o;
}

/* Unlinks and returns the object with handle h (or, for views, address addr). */
static Obj *take(void *h, void *addr)
{
    pthread_mutex_lock(&lock);
    Obj **p = &objs;
    while (*p && (addr ? ((*p)->kind != 'v' || (*p)->addr != addr) : *p != h)) p = &(*p)->next;
    Obj *o = *p;
    if (o) *p = o->next;
    pthread_mutex_unlock(&lock);
    return o;
}

static Obj *find(void *h)
{
    pthread_mutex_lock(&lock);
    Obj *o = objs;
    while (o && o != h) o = o->next;
    pthread_mutex_unlock(&lock);
    return o;
}

/* Every create, open and close of a named object runs under this lock, held across threads and
 * processes. */
static void guard(int on)
{
    static pthread_mutex_t threads = PTHREAD_MUTEX_INITIALIZER;
    static int fd = -1;
    if (!on) { flock(fd, LOCK_UN); pthread_mutex_unlock(&threads); return; }
    pthread_mutex_lock(&threads);
    if (fd < 0) {
        char path[64];
        snprintf(path, sizeof path, "%s/w32-guard", access("/dev/shm", W_OK) ? "/tmp" : "/dev/shm");
        fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    }
    flock(fd, LOCK_EX);
}

/* Opens or creates the named object; *existed tells whether another handle already held it. */
static Obj *named(char kind, const char *name, int create, size_t size, const void *init, int *existed)
{
    char path[64];
    uint64_t h = 1469598103934665603ULL ^ (unsigned char)kind;
    int fd;
    if (!name) { /* an unnamed mapping belongs to this process alone */
        if ((fd = memfd_create("w32", MFD_CLOEXEC)) < 0 || ftruncate(fd, size)
            || (init && pwrite(fd, init, size, 0) < 0)) { err(8); return NULL; }
        *existed = 0;
        err(0);
        return add(kind, fd);
    }
    for (const char *c = name; *c; c++) h = (h ^ (unsigned char)*c) * 1099511628211ULL;
    snprintf(path, sizeof path, "%s/w32-%c%016llx", access("/dev/shm", W_OK) ? "/tmp" : "/dev/shm",
             kind, (unsigned long long)h);
    guard(1);
    fd = open(path, O_RDWR | O_CLOEXEC | (create ? O_CREAT : 0), 0666);
    if (fd >= 0 && flock(fd, LOCK_EX | LOCK_NB) == 0) { /* nobody holds it: new, or left over */
        if (!create) { unlink(path); close(fd); fd = -1; }
        else if (ftruncate(fd, 0) || ftruncate(fd, size) || (init && pwrite(fd, init, size, 0) < 0)) {
            close(fd); fd = -1;
        }
        *existed = 0;
    } else
        *existed = 1;
    if (fd >= 0) flock(fd, LOCK_SH);
    guard(0);
    if (fd < 0) { err(2); return NULL; } /* ERROR_FILE_NOT_FOUND */
    err(*existed ? 183 : 0);
    Obj *o = add(kind, fd);
    strcpy(o->path, path);
    o->size = size;
    return o;
}

BOOL CloseHandle(void *h)
{
    Obj *o = take(h, NULL);
    if (!o) { err(6); RET(0); } /* ERROR_INVALID_HANDLE */
    if (o->path[0]) {
        guard(1);
        if (flock(o->fd, LOCK_EX | LOCK_NB) == 0) unlink(o->path); /* the last handle goes */
        close(o->fd);
        guard(0);
    } else if (o->fd >= 0)
        close(o->fd);
    free(o);
    RET(1);
}

void *CreateSemaphore(void *attr, int initial, int maximum, const char *name)
{
    int init[2] = { initial, maximum }, existed;
    void *o = named('s', name, 1, sizeof init, init, &existed);
    RET(o);
}

void *OpenSemaphore(DWORD access, BOOL inherit, const char *name)
{
    int existed;
    void *o = named('s', name, 0, 0, NULL, &existed);
    if (o) err(0);
    RET(o);
}

BOOL ReleaseSemaphore(void *h, int count, int *previous)
{
    Obj *o = find(h);
    int c[2] = { 0, 0 }, ok = 0;
    if (!o || o->kind != 's') { err(6); RET(0); }
    guard(1);
    if (pread(o->fd, c, sizeof c, 0) == sizeof c && count > 0 && c[0] + count <= c[1]) {
        if (previous) *previous = c[0];
        c[0] += count;
        ok = pwrite(o->fd, c, sizeof c, 0) == sizeof c;
    }
    guard(0);
    if (!ok) err(298); /* ERROR_TOO_MANY_POSTS */
    RET(ok);
}

void *CreateEvent(void *attr, BOOL manualReset, BOOL initialState, const char *name)
{
    int state = initialState, existed;
    void *o = named('e', name, 1, sizeof state, &state, &existed);
    RET(o);
}

static BOOL set_event(void *h, int state)
{
    Obj *o = find(h);
    if (!o || o->kind != 'e' || pwrite(o->fd, &state, sizeof state, 0) != sizeof state) { err(6); RET(0); }
    RET(1);
}
BOOL SetEvent(void *h) { return set_event(h, 1); }
BOOL ResetEvent(void *h) { return set_event(h, 0); }

void *CreateFileMapping(void *file, void *attr, DWORD protect, DWORD sizeHigh, DWORD sizeLow, const char *name)
{
    int existed;
    void *o = named('m', name, 1, ((uint64_t)sizeHigh << 32) | sizeLow, NULL, &existed);
    RET(o);
}

void *OpenFileMapping(DWORD access, BOOL inherit, const char *name)
{
    int existed;
    void *o = named('m', name, 0, 0, NULL, &existed);
    if (o) err(0);
    RET(o);
}

void *MapViewOfFile(void *h, DWORD access, DWORD offHigh, DWORD offLow, DWORD bytes)
{
    Obj *o = find(h);
    struct stat st;
    off_t off = ((off_t)offHigh << 32) | offLow;
    if (!o || o->kind != 'm' || fstat(o->fd, &st)) { err(6); RET(NULL); }
    size_t len = bytes ? bytes : (size_t)(st.st_size - off);
    void *p = mmap(NULL, len, PROT_READ | PROT_WRITE, MAP_SHARED, o->fd, off);
    if (p == MAP_FAILED) { err(8); RET(NULL); }
    Obj *v = add('v', -1);
    v->addr = p; v->size = len;
    RET(p);
}

BOOL UnmapViewOfFile(void *addr)
{
    Obj *v = addr ? take(NULL, addr) : NULL;
    if (!v) { err(487); RET(0); } /* ERROR_INVALID_ADDRESS */
    munmap(v->addr, v->size);
    free(v);
    RET(1);
}

void *GetCurrentProcess(void) { return (void *)-1; }
void *OpenProcess(DWORD access, BOOL inherit, int pid) { RET(add('p', -1)); }
BOOL ReadProcessMemory(void *h, void *addr, void *buf, size_t size, int *read) { err(299); RET(0); }
BOOL IsWow64Process(void *h, BOOL *wow64) { *wow64 = 0; RET(1); }

/* Windows modules and their resources don't exist here. */
void *GetModuleHandle(const char *name) { err(126); RET(NULL); }
void *GetProcAddress(void *module, const char *name) { err(127); RET(NULL); }
void *LoadLibrary(const char *name) { err(126); RET(NULL); }
void *LoadLibraryEx(const char *name, void *file, DWORD flags) { err(126); RET(NULL); }
BOOL FreeLibrary(void *module) { RET(1); }
BOOL EnumResourceNames(void *module, void *type, void *proc, void *param) { err(1813); RET(0); }

DWORD SetErrorMode(DWORD mode)
{
    static DWORD old;
    DWORD r = old;
    old = mode;
    return r;
}

/* Linux paths have no short form: the long path is the short path. */
int GetShortPathName(const char *path, char *buf, DWORD size)
{
    int len = strlen(path);
    if (!buf || size <= (DWORD)len) RET(len + 1);
    strcpy(buf, path);
    RET(len);
}

typedef struct { DWORD length, load, totalPhys, availPhys, totalPage, availPage, totalVirt, availVirt; } MEMORYSTATUS;
void GlobalMemoryStatus(MEMORYSTATUS *m)
{
    struct sysinfo s;
    sysinfo(&s);
    uint64_t total = (uint64_t)s.totalram * s.mem_unit, avail = (uint64_t)s.freeram * s.mem_unit;
    m->length = sizeof *m;
    m->load = total ? (DWORD)(100 - avail * 100 / total) : 0;
    m->totalPhys = m->totalPage = m->totalVirt = total > 0xFFFFFFFF ? 0xFFFFFFFF : (DWORD)total;
    m->availPhys = m->availPage = m->availVirt = avail > 0xFFFFFFFF ? 0xFFFFFFFF : (DWORD)avail;
}

BOOL GetDiskFreeSpaceEx(const char *dir, int64_t *availToCaller, int64_t *total, int64_t *free)
{
    struct statvfs s;
    if (statvfs(dir && *dir ? dir : ".", &s)) { err(3); RET(0); }
    if (availToCaller) *availToCaller = (int64_t)s.f_bavail * s.f_frsize;
    if (total) *total = (int64_t)s.f_blocks * s.f_frsize;
    if (free) *free = (int64_t)s.f_bfree * s.f_frsize;
    RET(1);
}

DWORD GetDriveType(const char *root) { return 3; } /* DRIVE_FIXED */

BOOL GetVolumeInformation(const char *root, char *name, int nameSize, DWORD *serial, DWORD *maxComponent,
                          DWORD *flags, char *fsName, int fsNameSize) { err(1); RET(0); }

int16_t QueryPerformanceFrequency(int64_t *f) { *f = 1000000000; return 1; }
int16_t QueryPerformanceCounter(int64_t *c)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *c = (int64_t)t.tv_sec * 1000000000 + t.tv_nsec;
    return 1;
}
