/*
 * Stand-in for EllipticLabsAPI.dll, the client of the tap sensor's service, which belongs to a
 * device and can't be had here. It keeps the functions that EllipticLabsPRCInterop imports and
 * plays a service with one sensor: Start warms it up (INITIALIZING, then READY from a thread of
 * its own), and in simulation mode each call of PassDataFromDevice with data counts as a tap.
 *
 * ELABS_SERVICE_VERSION replaces the version it reports; ELABS_SERVICE_DOWN, when set, makes it
 * a stopped service. Both are read at each call.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

#define S_OK 0
#define E_FAIL ((int)0x80004005)
#define E_INVALIDARG ((int)0x80070057)
#define E_UNEXPECTED ((int)0x8000FFFF)
#define RPC_S_SERVER_UNAVAILABLE 1722

/* ELABS_SENSOR_STATE, numbered as in EllipticLabsPRCInterop */
#define SENSOR_STATE_READY 0
#define SENSOR_STATE_INITIALIZING 3

#define DEFAULT_VERSION "1000.1.0"
#define WARM_UP_MICROSECONDS 100000

typedef void (*tap_callback)(void);
typedef void (*state_callback)(int state);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static tap_callback on_tap;
static state_callback on_state;
static int started;
static int simulation;
static unsigned long start_count;
static int last_status;

static int service_down(void)
{
    return getenv("ELABS_SERVICE_DOWN") != NULL;
}

static int finish(int status)
{
    last_status = status;
    pthread_mutex_unlock(&lock);
    return status;
}

static void *warm_up(void *arg)
{
    unsigned long start = (unsigned long)arg;
    usleep(WARM_UP_MICROSECONDS);
    pthread_mutex_lock(&lock);
    /* Only the start that made this thread, and only while someone listens. */
    if (started && start == start_count && on_state && !service_down())
        on_state(SENSOR_STATE_READY);
    pthread_mutex_unlock(&lock);
    return NULL;
}

int GetLastRpcStatus(void)
{
    return service_down() ? E_UNEXPECTED : last_status;
}

int Initialize(tap_callback onTap, state_callback onStateChg)
{
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(RPC_S_SERVER_UNAVAILABLE);
    on_tap = onTap;
    on_state = onStateChg;
    return finish(S_OK);
}

int Close(void)
{
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    started = 0;
    simulation = 0;
    on_tap = NULL;
    on_state = NULL;
    return finish(S_OK);
}

int Start(void)
{
    pthread_t thread;
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    if (!on_state)
        return finish(E_FAIL); /* not initialized */
    started = 1;
    start_count++;
    on_state(SENSOR_STATE_INITIALIZING);
    if (pthread_create(&thread, NULL, warm_up, (void *)start_count) != 0)
        return finish(E_FAIL);
    pthread_detach(thread);
    return finish(S_OK);
}

int Stop(void)
{
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    started = 0;
    return finish(S_OK);
}

int PassDataFromDevice(const unsigned char *data, int len)
{
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    if (!started)
        return finish(E_FAIL);
    /* Without simulation there is no PC-side sensor to match the data against: no tap. */
    if (simulation && data && len > 0 && on_tap)
        on_tap();
    return finish(S_OK);
}

int DebugSimulationMode(int enable)
{
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    simulation = enable != 0;
    return finish(S_OK);
}

int GetServiceVersion(char *versionString, int charsAllocated)
{
    const char *version = getenv("ELABS_SERVICE_VERSION");
    pthread_mutex_lock(&lock);
    if (service_down())
        return finish(E_UNEXPECTED);
    if (!versionString || charsAllocated <= 0)
        return finish(E_INVALIDARG);
    snprintf(versionString, (size_t)charsAllocated, "%s", version ? version : DEFAULT_VERSION);
    return finish(S_OK);
}
