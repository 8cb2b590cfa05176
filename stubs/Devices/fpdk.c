/*
 * Stand-in for pelteria_fpdk_x86.dll, the deduction platform's native client (021 PelteriaFpdkX86,
 * 015 NativeFpdkApi, 035 pelteria_fpdk_x86): built by gcc into libpelteria_fpdk.so and mapped by
 * dllmap (Jx_HB_Interface.dll.config, FaPiaoService.dll.config). fpdk_init keeps the platform's
 * address (JxFile/JxConfig.ini [JxHBToken] HbServiceUrl; FPDK_PLATFORM_URL when none is given); get_login reads the plugged stand-in device
 * (libtaxdevice.so) with the password it is given and, when it opens, posts the device's taxpayer
 * to the platform's get_login; every other call is posted to <address><export name> with its named
 * arguments, form-encoded, and answers the platform's reply as it comes (URL-encoded JSON or a
 * numeric code). Text is UTF-8 both ways, the code page Mono reads as ANSI here.
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>

int UK_OperateDisk(const char *data, char **retdata);
int JSPC_OperateDisk(const char *mw, char **refMw);

static char url[512];

typedef struct { char *s; size_t len, cap; } text;

static void add(text *t, const char *s, size_t n)
{
    if (t->len + n + 1 > t->cap) {
        t->cap = (t->len + n + 1) * 2;
        t->s = realloc(t->s, t->cap);
    }
    memcpy(t->s + t->len, s, n);
    t->len += n;
    t->s[t->len] = 0;
}

static void add_encoded(text *t, const char *s)
{
    char hex[4];
    for (; s && *s; s++) {
        unsigned char c = (unsigned char)*s;
        if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || strchr("-_.~", c)) add(t, s, 1);
        else {
            snprintf(hex, sizeof hex, "%%%02X", c);
            add(t, hex, 3);
        }
    }
}

/* POST body to <url><name>; the reply's body, or "3" (the platform can't be reached) */
static char *post(const char *name, const char *body)
{
    char host[256], port[16] = "80", head[1024], buf[4096], *path, *colon, *reply;
    struct addrinfo hints = {0}, *ai;
    text in = {0};
    ssize_t n;
    int fd;
    if (strncmp(url, "http://", 7) || sscanf(url + 7, "%255[^/]", host) != 1) return strdup("3");
    path = strchr(url + 7, '/');
    if ((colon = strchr(host, ':'))) {
        *colon = 0;
        snprintf(port, sizeof port, "%s", colon + 1);
    }
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &ai)) return strdup("3");
    fd = socket(ai->ai_family, SOCK_STREAM, 0);
    if (fd < 0 || connect(fd, ai->ai_addr, ai->ai_addrlen)) {
        if (fd >= 0) close(fd);
        freeaddrinfo(ai);
        return strdup("3");
    }
    freeaddrinfo(ai);
    snprintf(head, sizeof head, "POST %s%s HTTP/1.0\r\nHost: %s\r\nContent-Type: application/x-www-form-urlencoded\r\nContent-Length: %zu\r\n\r\n",
             path ? path : "/", name, host, strlen(body));
    if (write(fd, head, strlen(head)) < 0 || write(fd, body, strlen(body)) < 0) {
        close(fd);
        return strdup("3");
    }
    while ((n = read(fd, buf, sizeof buf)) > 0) add(&in, buf, n);
    close(fd);
    reply = in.s ? strstr(in.s, "\r\n\r\n") : NULL;
    reply = strdup(reply ? reply + 4 : "3");
    free(in.s);
    return reply;
}

/* a reply stays valid until the thread's next call, as the callers read it at once */
static char *keep(char *reply)
{
    static __thread char *last;
    free(last);
    return last = reply;
}

/* one platform call: count name/value pairs after the export's name */
static char *call(const char *name, int count, ...)
{
    va_list ap;
    text body = {0};
    char *reply;
    int i;
    add(&body, "", 0);
    va_start(ap, count);
    for (i = 0; i < count; i++) {
        const char *key = va_arg(ap, const char *), *value = va_arg(ap, const char *);
        if (i) add(&body, "&", 1);
        add(&body, key, strlen(key));
        add(&body, "=", 1);
        add_encoded(&body, value);
    }
    va_end(ap);
    reply = post(name, body.s);
    free(body.s);
    return keep(reply);
}

/* an int argument as text; two may stand in one call */
static char *number(int n)
{
    static __thread char s[2][16];
    static __thread int i;
    i = !i;
    snprintf(s[i], sizeof s[i], "%d", n);
    return s[i];
}

/* the value of "key":"value" in a flat JSON reply of the device */
static void json_value(const char *js, const char *key, char *out, size_t n)
{
    char pat[64];
    const char *p;
    snprintf(pat, sizeof pat, "\"%s\":\"", key);
    out[0] = 0;
    if ((p = strstr(js, pat))) snprintf(out, n, "%.*s", (int)strcspn(p + strlen(pat), "\""), p + strlen(pat));
}

/* the plugged device's reply to its information query under the password: SWUKEY, SKP, then JSP */
static int device_info(const char *password, char *reply, size_t n)
{
    static const char *requests[] = { "{\"business\":\"SKSBXXCX\",\"sbkl\":\"%s\"}", "{\"business\":\"SKSBXXCX\",\"sblx\":\"SKP\",\"sbkl\":\"%s\"}", "{\"business\":\"SKSBXXCX\",\"sbkl\":\"%s\"}" };
    char request[256], code[16], *out = NULL;
    int i;
    for (i = 0; i < 3; i++) {
        snprintf(request, sizeof request, requests[i], password ? password : "");
        if ((i < 2 ? UK_OperateDisk(request, &out) : JSPC_OperateDisk(request, &out)) <= 0 || !out) continue;
        snprintf(reply, n, "%s", out);
        free(out);
        out = NULL;
        json_value(reply, "returncode", code, sizeof code);
        if (strcmp(code, "-1")) return atoi(code);
    }
    return -1;
}

void fpdk_init(const char *ymbb, const char *address, const char *proxy)
{
    /* no address given (035 passes none): the platform's own, here FPDK_PLATFORM_URL */
    if (!(address && *address) && !*url) address = getenv("FPDK_PLATFORM_URL");
    if (address && *address) snprintf(url, sizeof url, "%s", address);
}

char *AnsiToUtf8Charp(const char *ansi) { return strdup(ansi ? ansi : ""); }
char *Utf8ToAnsiCharp(char *utf8) { return utf8; }

/* certificate login: the device must open with the password and hold the tax number asked for */
char *get_login(const char *sqm, const char *dqbm, const char *password)
{
    static int failures;
    char reply[4096], nsrsbh[64], nsrmc[256], sbbh[64];
    int code = device_info(password, reply, sizeof reply);
    if (code == -1) return keep(strdup("-5"));
    if (code == -2) return keep(strdup(number(100 + (failures < 5 ? 5 - ++failures : 0))));
    if (code) return keep(strdup("2"));
    failures = 0;
    json_value(reply, "nsrsbh", nsrsbh, sizeof nsrsbh);
    json_value(reply, "nsrmc", nsrmc, sizeof nsrmc);
    json_value(reply, "sbbh", sbbh, sizeof sbbh);
    if (strcmp(nsrsbh, sqm ? sqm : "")) return keep(strdup("-30"));
    return call("get_login", 4, "nsrsbh", nsrsbh, "nsrmc", nsrmc, "sbbh", sbbh, "dqbm", dqbm);
}

/* the plugged device's tax number, which the calls below take as Cert */
char *get_cert(void)
{
    char reply[4096], nsrsbh[64];
    device_info("", reply, sizeof reply);
    json_value(reply, "nsrsbh", nsrsbh, sizeof nsrsbh);
    return keep(strdup(nsrsbh));
}

#define SESSION "dqbm", dqbm, "token", token, "cert", cert
char *get_index_msg(const char *dqbm, const char *token, const char *cert) { return call("get_index_msg", 3, SESSION); }
char *get_index_alert(const char *dqbm, const char *token, const char *cert) { return call("get_index_alert", 3, SESSION); }
char *dkgxtj_dq_cx(const char *dqbm, const char *token, const char *cert) { return call("dkgxtj_dq_cx", 3, SESSION); }
char *dq_sqtj(const char *dqbm, const char *token, const char *cert) { return call("dq_sqtj", 3, SESSION); }
char *dq_cxtj(const char *dqbm, const char *token, const char *cert) { return call("dq_cxtj", 3, SESSION); }
char *qydaxx(const char *dqbm, const char *token, const char *cert) { return call("qydaxx", 3, SESSION); }
char *czqrmm(const char *dqbm, const char *token, const char *cert) { return call("czqrmm", 3, SESSION); }
char *qrqm(const char *dqbm, const char *token, const char *cert, const char *password) { return call("qrqm", 4, SESSION, "password", password); }
char *qrqm_no_ukey(const char *dqbm, const char *token, const char *cert, const char *password) { return call("qrqm", 4, SESSION, "password", password); }
char *szqrmm(const char *dqbm, const char *token, const char *cert, const char *ypassword, const char *xpassword, const char *qrpassword, const char *confirpassword, const char *question, const char *answer)
{
    return call("szqrmm", 9, SESSION, "ypassword", ypassword, "xpassword", xpassword, "qrpassword", qrpassword, "confirpassword", confirpassword, "question", question, "answer", answer);
}
char *fpdkgxcx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *fpdm, const char *fphm, const char *rq_q, const char *rq_z, const char *xfsbh, const char *rzzt, const char *fplx, const char *glzt, const char *fpzt, const char *sjly, const char *fply)
{
    return call("fpdkgxcx", 16, SESSION, "page", page, "pagNums", number(pagNums), "fpdm", fpdm, "fphm", fphm, "rq_q", rq_q, "rq_z", rq_z, "xfsbh", xfsbh, "rzzt", rzzt, "fplx", fplx, "glzt", glzt, "fpzt", fpzt, "sjly", sjly, "fply", fply);
}
char *fpbdkgxcx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *fpdm, const char *fphm, const char *rq_q, const char *rq_z, const char *xfsbh, const char *rzzt, const char *fplx, const char *glzt, const char *sjly, const char *fply)
{
    return call("fpbdkgxcx", 15, SESSION, "page", page, "pagNums", number(pagNums), "fpdm", fpdm, "fphm", fphm, "rq_q", rq_q, "rq_z", rq_z, "xfsbh", xfsbh, "rzzt", rzzt, "fplx", fplx, "glzt", glzt, "sjly", sjly, "fply", fply);
}
char *fpdkgxtj(const char *dqbm, const char *token, const char *cert, const char *fpdm, const char *fphm, const char *kprq, const char *zt, const char *yxse)
{
    return call("fpdkgxtj", 8, SESSION, "fpdm", fpdm, "fphm", fphm, "kprq", kprq, "zt", zt, "yxse", yxse);
}
char *fpbdkgxtj(const char *dqbm, const char *token, const char *cert, const char *fpdm, const char *fphm, const char *kprq, const char *zt, const char *se)
{
    return call("fpbdkgxtj", 8, SESSION, "fpdm", fpdm, "fphm", fphm, "kprq", kprq, "zt", zt, "yxse", se);
}
char *dkgxtj_lssq_tjcx(const char *dqbm, const char *token, const char *cert, const char *tjyf) { return call("dkgxtj_lssq_tjcx", 4, SESSION, "tjyf", tjyf); }
char *fppldkgxsc(const char *dqbm, const char *token, const char *cert) { return call("fppldkgxsc", 3, SESSION); }
char *checkPassword(const char *password) { return call("checkPassword", 1, "password", password); }
char *dkgxtj_lssq_yc_tjcx(const char *dqbm, const char *token, const char *cert, const char *tjyf) { return call("dkgxtj_lssq_yc_tjcx", 4, SESSION, "tjyf", tjyf); }
char *dkgxtj_lssq_fpqd_cx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *tjyf, const char *fpdm, const char *fphm, const char *qrrzrq_q, const char *qrrzrq_z, const char *xfsbh, const char *fply, const char *qt, const char *fplb, const char *fly)
{
    return call("dkgxtj_lssq_fpqd_cx", 15, SESSION, "page", page, "pagNums", number(pagNums), "tjyf", tjyf, "fpdm", fpdm, "fphm", fphm, "qrrzrq_q", qrrzrq_q, "qrrzrq_z", qrrzrq_z, "xfsbh", xfsbh, "fply", fply, "qt", qt, "fplb", fplb, "fly", fly);
}
char *dkgxtj_lssq_fpqd_yc_cx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *tjyf, const char *fpdm, const char *fphm, const char *kprq_q, const char *kprq_z, const char *qt, const char *fplb, const char *fply)
{
    return call("dkgxtj_lssq_fpqd_yc_cx", 13, SESSION, "page", page, "pagNums", number(pagNums), "tjyf", tjyf, "fpdm", fpdm, "fphm", fphm, "kprq_q", kprq_q, "kprq_z", kprq_z, "qt", qt, "fplb", fplb, "fply", fply);
}
char *fptsgxcx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *fpdm, const char *fphm, const char *rq_q, const char *rq_z, const char *xfsbh, const char *gxzt, const char *fplx, const char *glzt, const char *fpzt, const char *fply, const char *xxly, int isdb)
{
    return call("fptsgxcx", 17, SESSION, "page", page, "pagNums", number(pagNums), "fpdm", fpdm, "fphm", fphm, "rq_q", rq_q, "rq_z", rq_z, "xfsbh", xfsbh, "gxzt", gxzt, "fplx", fplx, "glzt", glzt, "fpzt", fpzt, "fply", fply, "xxly", xxly, "isdb", number(isdb));
}
char *fptsgxtj(const char *dqbm, const char *token, const char *cert, const char *fpdm, const char *fphm, const char *kprq, const char *zt, int isdb)
{
    return call("fptsgxtj", 8, SESSION, "fpdm", fpdm, "fphm", fphm, "kprq", kprq, "zt", zt, "isdb", number(isdb));
}
char *tsqrgxcx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *qrzt, const char *fply, int isdb)
{
    return call("tsqrgxcx", 8, SESSION, "page", page, "pagNums", number(pagNums), "qrzt", qrzt, "fply", fply, "isdb", number(isdb));
}
char *tsqrgxqr(const char *dqbm, const char *token, const char *cert, int isdb) { return call("tsqrgxqr", 4, SESSION, "isdb", number(isdb)); }
char *tsgxtj_fpqd_cx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *fpdm, const char *fphm, const char *qrrzrq_q, const char *qrrzrq_z, const char *xfsbh, const char *tjyf, const char *fply, int isdb)
{
    return call("tsgxtj_fpqd_cx", 13, SESSION, "page", page, "pagNums", number(pagNums), "fpdm", fpdm, "fphm", fphm, "qrrzrq_q", qrrzrq_q, "qrrzrq_z", qrrzrq_z, "xfsbh", xfsbh, "tjyf", tjyf, "fply", fply, "isdb", number(isdb));
}
char *swszzh_cx(const char *dqbm, const char *token, const char *cert, const char *page, int pagNums, const char *fpdm, const char *fphm, const char *rq_q, const char *rq_z, const char *nsrsbhs, const char *zzhlx, const char *fplxs, const char *fpzt, const char *fply)
{
    return call("swszzh_cx", 14, SESSION, "page", page, "pagNums", number(pagNums), "fpdm", fpdm, "fphm", fphm, "rq_q", rq_q, "rq_z", rq_z, "nsrsbhs", nsrsbhs, "zzhlx", zzhlx, "fplxs", fplxs, "fpzt", fpzt, "fply", fply);
}
char *fpxz_fpcx(const char *dqbm, const char *token, const char *cert, const char *fply, const char *fpdm, const char *fphm, const char *kprq, const char *sjlx, const char *fplx)
{
    return call("fpxz_fpcx", 9, SESSION, "fply", fply, "fpdm", fpdm, "fphm", fphm, "kprq", kprq, "sjlx", sjlx, "fplx", fplx);
}
