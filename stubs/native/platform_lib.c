// Stands in for the Velvania launch monitor's native SDK (RIPE, "platform_lib"): one box that is found,
// connects, reports its data, answers commands and, when armed, reports a shot read from the recorded
// shots (StreamingAssets/testData/Dalvirel/*.dat beside this library). Events come from its own thread.
// Only the functions src/Sensor/VelvaniaSensor.cs calls, with the layouts src/RIPE.cs declares.
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <locale.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#if defined(__i386__)
#define STDCALL __attribute__((stdcall))
#else
#define STDCALL
#endif
#define API __attribute__((visibility("default"))) STDCALL

enum { ERR_SUCCESS = 0, ERR_PARAMETER_INVALID = 3, ERR_BOX_NOT_CONNECTED = 5 };
enum { EVT_CONNECTED = 26, EVT_DISCONNECTED = 27, EVT_STATUS = 28, EVT_TRIGGER = 31, EVT_SPEED = 32,
       EVT_SPIN = 33, EVT_FW_AVAILABLE = 35, EVT_FW_SUCCESS = 38, EVT_DISCOVER = 40, EVT_STATIC = 41,
       EVT_SCAN_LIST = 43 };
enum { CMD_NETWORK_MODE = 8, CMD_DIRECT_MODE = 9, CMD_UPGRADE = 10, CMD_HAND_LEFT = 11, CMD_HAND_RIGHT = 12,
       CMD_ARM = 15, CMD_SET_NWCONFIG = 17, CMD_SCAN_LIST = 23, CMD_LEVEL_ON = 13, CMD_LEVEL_OFF = 14 };
enum { CONN_DIRECT = 1, CONN_NETWORK = 2 };
enum { JOB_DISCOVER, JOB_CONNECT, JOB_STATUS, JOB_STATIC, JOB_DROP, JOB_SCAN, JOB_UPGRADE, JOB_LEVEL, JOB_SHOT };

#define BOX_ID 1
#define SHOT_DELAY_MS 2000
#define MAX_POINTS 2010

typedef void (STDCALL *Callback)(void *handle, int event);
typedef struct { void *handle; Callback callback; int operationMode; int generateFlightData;
                 char dataFolderPath[2048]; int debugLevel; } InitType;
typedef struct { int handedness; int charging; float batteryPercent; float roll; float tilt;
                 int isBoxInAPMode; int rssiLevel; } BoxParams;
typedef struct { float majorVer; float minorVer; char serial[16]; char ssid[33]; int connectionType;
                 int channel; } BoxStaticParams;
typedef struct { int nodeToConfig; char ssid[33]; char password[33]; char securityType[16];
                 int isChannelNumConfigValid; int channelNum; } NetworkConfig;
typedef struct { char ssid[33]; float signalLevel; char securityType[16]; unsigned char isSupported; } ScanEntry;
typedef struct Node { struct Node *nextNode; uint32_t nodeID; void *data; } Node;
typedef struct { float totalSpeed, totalSpeedConfidence, launchAngle, launchAngleConfidence,
                 horizontalAngle, horizontalAngleConfidence; int startBallPositionStatus; } SpeedParams;
typedef struct { float totalSpin, backSpin, sideSpin, spinAxis, measurementConfidence; } SpinParams;
typedef struct { double x, y, z, time; } Point;
typedef struct { float carry, side, maxHeight, flightDuration; int validPointCount; Point pts[MAX_POINTS]; } FlightParams;

// One box and one SDK instance. The lock is recursive: the worker holds it while it calls back, and the
// callback reads the data through the getters below on the same thread.
static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static pthread_t worker;
static int running, connected, armed, levelling, upgradeAvailable, nextShot;
static unsigned progress;
static void *handle;
static Callback callback;
static BoxParams status;
static BoxStaticParams info;
static NetworkConfig config;
static SpeedParams speed;
static SpinParams spin;
static FlightParams flight;
static struct { long long due; int job; } jobs[32];
static int jobCount;

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_REALTIME, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

static void after(int ms, int job)
{
    if (jobCount == 32) return;
    jobs[jobCount].due = now_ms() + ms;
    jobs[jobCount++].job = job;
    pthread_cond_signal(&wake);
}

static void emit(int event)
{
    if (callback) callback(handle, event);
}

// The recorded shots' folder: RIPE_SHOTS_DIR when set, else StreamingAssets/testData/Dalvirel beside this library.
static void shots_dir(char *dir, size_t size)
{
    Dl_info self;
    const char *env = getenv("RIPE_SHOTS_DIR");
    if (env) { snprintf(dir, size, "%s", env); return; }
    dladdr((void *)shots_dir, &self);
    snprintf(dir, size, "%.*s/StreamingAssets/testData/Dalvirel",
             (int)(strrchr(self.dli_fname, '/') - self.dli_fname), self.dli_fname);
}

static int is_shot(const struct dirent *e)
{
    const char *ext = strrchr(e->d_name, '.');
    return e->d_name[0] != '.' && ext && strncasecmp(ext, ".dat", 4) == 0;
}

// The number after "key": in text, 0 when the key is missing.
static double number(const char *text, const char *key)
{
    static locale_t c;
    char pattern[64];
    if (!c) c = newlocale(LC_NUMERIC_MASK, "C", 0);
    snprintf(pattern, sizeof pattern, "\"%s\"", key);
    const char *p = strstr(text, pattern);
    if (!p) return 0;
    p += strlen(pattern);
    p += strspn(p, " \t\r\n:");
    return strtod_l(p, NULL, c);
}

// Reads the next recorded shot (by file name, wrapping around) into speed, spin and flight.
static int load_shot(void)
{
    char dir[4096], path[4400];
    struct dirent **names;
    shots_dir(dir, sizeof dir);
    int n = scandir(dir, &names, is_shot, alphasort);
    if (n <= 0) return 0;
    if (nextShot >= n) nextShot = 0;
    snprintf(path, sizeof path, "%s/%s", dir, names[nextShot]->d_name);
    nextShot = (nextShot + 1) % n;
    for (int i = 0; i < n; i++) free(names[i]);
    free(names);

    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    rewind(f);
    char *text = malloc(size + 1);
    text[fread(text, 1, size, f)] = 0;
    fclose(f);

    speed = (SpeedParams){ number(text, "totalSpeed"), number(text, "totalSpeedConfidence"),
        number(text, "launchAngle"), number(text, "launchAngleConfidence"), number(text, "horizontalAngle"),
        number(text, "horizontalAngleConfidence"), (int)number(text, "startBallPositionStatus") };
    spin = (SpinParams){ number(text, "totalSpin"), number(text, "backSpin"), number(text, "sideSpin"),
        number(text, "spinAxis"), number(text, "measurementConfidence") };
    memset(&flight, 0, sizeof flight);
    flight.carry = number(text, "carry");
    flight.side = number(text, "side");
    flight.maxHeight = number(text, "maxHeight");
    flight.flightDuration = number(text, "flightDuration");
    int valid = (int)number(text, "validPointCount"), count = 0;
    char *p = strstr(text, "\"pts\"");
    char *end = p ? strchr(p, ']') : NULL;
    while (p && end && count < valid && count < MAX_POINTS && (p = strchr(p + 1, '{')) && p < end)
    {
        flight.pts[count++] = (Point){ number(p, "x"), number(p, "y"), number(p, "z"), number(p, "time") };
    }
    flight.validPointCount = count;
    free(text);
    return 1;
}

static void run(int job)
{
    switch (job)
    {
    case JOB_DISCOVER: emit(EVT_DISCOVER); break;
    case JOB_CONNECT:
        connected = 1;
        emit(EVT_CONNECTED);
        emit(EVT_STATIC);
        emit(EVT_STATUS);
        if (upgradeAvailable) emit(EVT_FW_AVAILABLE);
        break;
    case JOB_STATUS: emit(EVT_STATUS); break;
    case JOB_STATIC: emit(EVT_STATIC); break;
    case JOB_DROP: emit(EVT_DISCONNECTED); break;
    case JOB_SCAN: emit(EVT_SCAN_LIST); break;
    case JOB_UPGRADE:
        if (progress < 90) { progress += 10; after(200, JOB_UPGRADE); break; }
        info.minorVer += 1;
        upgradeAvailable = 0;
        emit(EVT_FW_SUCCESS);
        progress = 100;
        emit(EVT_STATIC);
        break;
    case JOB_LEVEL:
        if (!levelling || !connected) break;
        emit(EVT_STATUS);
        after(500, JOB_LEVEL);
        break;
    case JOB_SHOT:
        if (!armed || !connected) break;
        armed = 0;
        if (!load_shot()) break;
        emit(EVT_TRIGGER);
        emit(EVT_SPEED);
        emit(EVT_SPIN);
        break;
    }
}

// Runs each queued job when it is due, one at a time, calling back from this thread.
static void *work(void *unused)
{
    pthread_mutex_lock(&lock);
    while (running)
    {
        int first = 0;
        for (int i = 1; i < jobCount; i++) if (jobs[i].due < jobs[first].due) first = i;
        if (jobCount == 0) { pthread_cond_wait(&wake, &lock); continue; }
        if (jobs[first].due > now_ms())
        {
            struct timespec until = { jobs[first].due / 1000, jobs[first].due % 1000 * 1000000 };
            pthread_cond_timedwait(&wake, &lock, &until);
            continue;
        }
        int job = jobs[first].job;
        jobs[first] = jobs[--jobCount];
        run(job);
    }
    pthread_mutex_unlock(&lock);
    return unused;
}

API int RIPEInit(void **ripeHnd, InitType *init)
{
    pthread_mutex_lock(&lock);
    handle = init->handle;
    callback = init->callback;
    *ripeHnd = handle;
    connected = armed = levelling = jobCount = nextShot = 0;
    upgradeAvailable = 1;
    progress = 0;
    status = (BoxParams){ 0, 0, 85.0f, 1.2f, 5.6f, 0, -52 };
    info = (BoxStaticParams){ 2, 3, "DV2401000123", "Dalvirel-0123", CONN_DIRECT, 6 };
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEStart(void *ripeHnd)
{
    pthread_mutex_lock(&lock);
    if (!running) running = pthread_create(&worker, NULL, work, NULL) == 0;
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEDeInit(void *ripeHnd)
{
    pthread_mutex_lock(&lock);
    int wasRunning = running;
    running = 0;
    callback = NULL;
    pthread_cond_signal(&wake);
    pthread_mutex_unlock(&lock);
    if (wasRunning) pthread_join(worker, NULL);
    return ERR_SUCCESS;
}

API int RIPEDiscover(void *ripeHnd)
{
    pthread_mutex_lock(&lock);
    after(500, JOB_DISCOVER);
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEGetDiscoveredBoxList(void *ripeHnd, Node **head)
{
    static Node box;
    pthread_mutex_lock(&lock);
    box = (Node){ NULL, BOX_ID, info.ssid };
    *head = &box;
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEBoxConnect(void *ripeHnd, uint32_t boxNodeID)
{
    if (boxNodeID != BOX_ID) return ERR_PARAMETER_INVALID;
    pthread_mutex_lock(&lock);
    after(300, JOB_CONNECT);
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEBoxDisconnect(void *ripeHnd)
{
    pthread_mutex_lock(&lock);
    int wasConnected = connected;
    connected = armed = levelling = 0;
    if (wasConnected) after(100, JOB_DROP);
    pthread_mutex_unlock(&lock);
    return wasConnected ? ERR_SUCCESS : ERR_BOX_NOT_CONNECTED;
}

API int RIPESendBoxCommand(void *ripeHnd, int command)
{
    pthread_mutex_lock(&lock);
    int err = connected ? ERR_SUCCESS : ERR_BOX_NOT_CONNECTED;
    if (connected) switch (command)
    {
    case CMD_HAND_LEFT:
    case CMD_HAND_RIGHT:
        status.handedness = command == CMD_HAND_LEFT;
        after(100, JOB_STATUS);
        break;
    case CMD_ARM:
        armed = 1;
        after(SHOT_DELAY_MS, JOB_SHOT);
        break;
    case CMD_NETWORK_MODE:
    case CMD_DIRECT_MODE:
        // The box reboots into the other mode, so the connection drops.
        info.connectionType = command == CMD_NETWORK_MODE ? CONN_NETWORK : CONN_DIRECT;
        status.isBoxInAPMode = command == CMD_NETWORK_MODE;
        connected = armed = levelling = 0;
        after(1000, JOB_DROP);
        break;
    case CMD_UPGRADE:
        progress = 0;
        after(200, JOB_UPGRADE);
        break;
    case CMD_SCAN_LIST: after(800, JOB_SCAN); break;
    case CMD_SET_NWCONFIG:
        if (config.ssid[0]) memcpy(info.ssid, config.ssid, sizeof info.ssid);
        if (config.isChannelNumConfigValid) info.channel = config.channelNum;
        after(100, JOB_STATIC);
        break;
    case CMD_LEVEL_ON:
        levelling = 1;
        int i = 0;
        while (i < jobCount && jobs[i].job != JOB_LEVEL) i++;
        if (i == jobCount) after(500, JOB_LEVEL);
        break;
    case CMD_LEVEL_OFF: levelling = 0; break;
    }
    pthread_mutex_unlock(&lock);
    return err;
}

API int RIPEBoxSetNetworkConfig(void *ripeHnd, NetworkConfig *networkConfig)
{
    pthread_mutex_lock(&lock);
    config = *networkConfig;
    pthread_mutex_unlock(&lock);
    return ERR_SUCCESS;
}

API int RIPEGetNetworkScanList(void *ripeHnd, Node **head)
{
    static ScanEntry networks[] = { { "GolfClub-5G", 82, "WPA2", 1 }, { "Range-Guest", 64, "OPEN", 1 },
                                    { "Office-Corp", 37, "WPA-Enterprise", 0 } };
    static Node nodes[3];
    for (int i = 0; i < 3; i++) nodes[i] = (Node){ i < 2 ? &nodes[i + 1] : NULL, i, &networks[i] };
    *head = nodes;
    return ERR_SUCCESS;
}

#define GETTER(name, type, value) \
    API int name(void *ripeHnd, type *out) \
    { \
        pthread_mutex_lock(&lock); \
        *out = value; \
        pthread_mutex_unlock(&lock); \
        return ERR_SUCCESS; \
    }
GETTER(RIPEGetBoxStaticData, BoxStaticParams, info)
GETTER(RIPEGetBoxStatusData, BoxParams, status)
GETTER(RIPEGetSpeedReadyData, SpeedParams, speed)
GETTER(RIPEGetSpinReadyData, SpinParams, spin)
GETTER(RIPEGetFlightDataSpeedAndSpin, FlightParams, flight)
GETTER(RIPEGetFirmwareUpgradeProgress, unsigned, progress)
