/*
 * Stand-in for the app container's JS side (see README): not the container itself.
 * Exports the "__Internal" functions of the SDK's bridge (WebGlUtils) and hands each call, as its
 * name and its arguments in text, to the managed handler that ContainerStub.AppContainer installs.
 * The SDK's other externs (UDP sockets, PC input, system font) are left out: only the WebGL
 * runtime (TTAPIImpl) reaches them, never the editor path the jobs run on, and an extern is bound
 * only when first called.
 * A text the handler returns was allocated with malloc; a function that returns text hands it to
 * the caller (the marshaller frees it), the others free it here.
 */
/* No headers and no libc at link time (-nostdlib): a machine with only the compiler builds it;
 * free and atoi come from the C library the process has already loaded. */
void free(void *p);
int atoi(const char *s);

typedef char *(*container_handler)(const char *fn, int argc, const char **argv);

static container_handler g_handler;

void ContainerSetHandler(container_handler handler) { g_handler = handler; }

static char *dispatch(const char *fn, int argc, const char **argv)
{
    return g_handler ? g_handler(fn, argc, argv) : 0;
}

static void dispatch_void(const char *fn, int argc, const char **argv) { free(dispatch(fn, argc, argv)); }

static int dispatch_int(const char *fn, int argc, const char **argv)
{
    char *r = dispatch(fn, argc, argv);
    int v = r ? atoi(r) : 0;
    free(r);
    return v;
}

static void text_of(int v, char *out)
{
    char tmp[16];
    int n = 0, neg = v < 0;
    unsigned u = neg ? 0u - (unsigned)v : (unsigned)v;
    do { tmp[n++] = (char)('0' + u % 10); u /= 10; } while (u);
    if (neg) *out++ = '-';
    while (n) *out++ = tmp[--n];
    *out = 0;
}

/* bridge (WebGlUtils) */
void StarkBridgeInit(void) { dispatch_void("StarkBridgeInit", 0, 0); }

void StarkBridgeCallNative(int type, const char *target, const char *param, const char *callbackId)
{
    char t[16];
    text_of(type, t);
    const char *a[] = {t, target, param, callbackId};
    dispatch_void("StarkBridgeCallNative", 4, a);
}

char *StarkBridgeCallNativeSync(int type, const char *target, const char *param)
{
    char t[16];
    text_of(type, t);
    const char *a[] = {t, target, param};
    return dispatch("StarkBridgeCallNativeSync", 3, a);
}

char *StarkBridgeMixCall(const char *target, const char *param, const char *callbackId)
{
    const char *a[] = {target, param, callbackId};
    return dispatch("StarkBridgeMixCall", 3, a);
}

int StarkBridgeHasAPI(const char *apiName)
{
    const char *a[] = {apiName};
    return dispatch_int("StarkBridgeHasAPI", 1, a);
}

void StarkBridgeSendEvent(const char *target, const char *data)
{
    const char *a[] = {target, data};
    dispatch_void("StarkBridgeSendEvent", 2, a);
}
