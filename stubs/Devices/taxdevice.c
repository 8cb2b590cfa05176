/*
 * Stand-in for the tax devices' native libraries: skpc.dll, SWUkeyC.dll (UKEYC.dll), JSPC.dll, JSPCDB.dll,
 * Sm2Clt.dll, decodecert.dll, the certificate calls of cryp_api.dll and the SetupAPI device list.
 * JSPC and UKEYC requests may come AES-framed (see framed()), through libcrypto.so.3.
 * It is no driver: it answers as the one device described in a small text file (taxdevice.txt
 * beside this library, or the file TAXDEVICE_FILE names); no file means no device plugged in.
 * Password changes are written back to that file. Database queries run the caller's SQL on
 * in-memory SQLite tables filled from the file's invoice rows. FaPiaoService.dll.config (and GetDeviceMsg.dll.config) maps the
 * DLL names (and Sm2Clt's decorated entry names) to this library.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* The few SQLite calls used, from libsqlite3.so.0. */
typedef struct sqlite3 sqlite3;
typedef struct sqlite3_stmt sqlite3_stmt;
int sqlite3_open(const char *, sqlite3 **);
int sqlite3_close(sqlite3 *);
int sqlite3_exec(sqlite3 *, const char *, void *, void *, char **);
int sqlite3_prepare_v2(sqlite3 *, const char *, int, sqlite3_stmt **, const char **);
int sqlite3_bind_text(sqlite3_stmt *, int, const char *, int, void (*)(void *));
int sqlite3_step(sqlite3_stmt *);
int sqlite3_reset(sqlite3_stmt *);
int sqlite3_finalize(sqlite3_stmt *);
int sqlite3_column_count(sqlite3_stmt *);
const char *sqlite3_column_name(sqlite3_stmt *, int);
const unsigned char *sqlite3_column_text(sqlite3_stmt *, int);
const char *sqlite3_errmsg(sqlite3 *);
#define SQLITE_ROW 100
#define SQLITE_TRANSIENT ((void (*)(void *))-1)

/* The few AES and base64 calls used, from libcrypto.so.3. */
typedef struct evp_cipher_ctx_st EVP_CIPHER_CTX;
typedef struct evp_cipher_st EVP_CIPHER;
EVP_CIPHER_CTX *EVP_CIPHER_CTX_new(void);
void EVP_CIPHER_CTX_free(EVP_CIPHER_CTX *);
const EVP_CIPHER *EVP_aes_128_ecb(void);
int EVP_CipherInit_ex(EVP_CIPHER_CTX *, const EVP_CIPHER *, void *, const unsigned char *, const unsigned char *, int);
int EVP_CIPHER_CTX_set_padding(EVP_CIPHER_CTX *, int);
int EVP_CipherUpdate(EVP_CIPHER_CTX *, unsigned char *, int *, const unsigned char *, int);
int EVP_EncodeBlock(unsigned char *, const unsigned char *, int);
int EVP_DecodeBlock(unsigned char *, const unsigned char *, int);

/* ---- the device file ---- */
#define MAXINV 200
typedef struct {
    char kind[16], nsrsbh[64], nsrmc[256], sbbh[64], sbkl[64], zskl[64], swjgdm[64], swjgmc[256], bbh[32], fplxdm[128];
    char zxbsrq[16], kpjzsj[16], aeskey[4][64];
    int ninv, nkey;
    char inv[MAXINV][5][64]; /* fpdm, fphm, kprq, hjje, hjse */
} device;

static void file_path(char *out, size_t n)
{
    const char *e = getenv("TAXDEVICE_FILE");
    Dl_info info;
    if (e && *e) {
        snprintf(out, n, "%s", e);
        return;
    }
    out[0] = 0;
    if (dladdr((void *)file_path, &info) && info.dli_fname) {
        snprintf(out, n, "%s", info.dli_fname);
        char *s = strrchr(out, '/');
        if (s) s[1] = 0; else out[0] = 0;
    }
    strncat(out, "taxdevice.txt", n - strlen(out) - 1);
}

static void chomp(char *s)
{
    size_t l = strlen(s);
    while (l && (s[l - 1] == '\n' || s[l - 1] == '\r' || s[l - 1] == ' ')) s[--l] = 0;
}

static void set(char *dst, size_t n, const char *v) { snprintf(dst, n, "%s", v); }

/* 1 when a device is plugged in (its file is found), else 0 */
static int load(device *d)
{
    char path[1024], line[1024];
    FILE *f;
    memset(d, 0, sizeof *d);
    file_path(path, sizeof path);
    if (!(f = fopen(path, "r"))) return 0;
    while (fgets(line, sizeof line, f)) {
        char *v;
        chomp(line);
        if (line[0] == '#' || !(v = strchr(line, '='))) continue;
        *v++ = 0;
        if (!strcmp(line, "kind")) set(d->kind, sizeof d->kind, v);
        else if (!strcmp(line, "nsrsbh")) set(d->nsrsbh, sizeof d->nsrsbh, v);
        else if (!strcmp(line, "nsrmc")) set(d->nsrmc, sizeof d->nsrmc, v);
        else if (!strcmp(line, "sbbh")) set(d->sbbh, sizeof d->sbbh, v);
        else if (!strcmp(line, "sbkl")) set(d->sbkl, sizeof d->sbkl, v);
        else if (!strcmp(line, "zskl")) set(d->zskl, sizeof d->zskl, v);
        else if (!strcmp(line, "swjgdm")) set(d->swjgdm, sizeof d->swjgdm, v);
        else if (!strcmp(line, "swjgmc")) set(d->swjgmc, sizeof d->swjgmc, v);
        else if (!strcmp(line, "bbh")) set(d->bbh, sizeof d->bbh, v);
        else if (!strcmp(line, "fplxdm")) set(d->fplxdm, sizeof d->fplxdm, v);
        else if (!strcmp(line, "zxbsrq")) set(d->zxbsrq, sizeof d->zxbsrq, v);
        else if (!strcmp(line, "kpjzsj")) set(d->kpjzsj, sizeof d->kpjzsj, v);
        else if (!strcmp(line, "aeskey") && d->nkey < 4) set(d->aeskey[d->nkey++], 64, v);
        else if (!strcmp(line, "invoice") && d->ninv < MAXINV) {
            int i;
            for (i = 0; i < 5; i++) {
                char *bar = strchr(v, '|');
                if (bar) *bar = 0;
                set(d->inv[d->ninv][i], 64, v);
                v = bar ? bar + 1 : v + strlen(v);
            }
            d->ninv++;
        }
    }
    fclose(f);
    return 1;
}

/* rewrites one key=value line of the device file (a changed password) */
static int save(const char *key, const char *value)
{
    char path[1024], line[1024], *all = NULL;
    size_t len = 0, klen = strlen(key);
    FILE *f, *m;
    file_path(path, sizeof path);
    if (!(f = fopen(path, "r"))) return 0;
    m = open_memstream(&all, &len);
    while (fgets(line, sizeof line, f)) {
        if (!strncmp(line, key, klen) && line[klen] == '=') fprintf(m, "%s=%s\n", key, value);
        else fputs(line, m);
    }
    fclose(f);
    fclose(m);
    if ((f = fopen(path, "w"))) {
        fwrite(all, 1, len, f);
        fclose(f);
    }
    free(all);
    return f != NULL;
}

static const char *kind_prefix(const char *kind)
{
    if (!strcmp(kind, "JSP")) return "44";
    if (!strcmp(kind, "SKP")) return "33";
    if (!strcmp(kind, "SWUKEY")) return "03";
    return "66";
}

static const char *fplx_name(const char *code)
{
    switch (atoi(code)) {
    case 4: return "增值税专用发票";
    case 5: return "机动车销售统一发票";
    case 6: return "二手车销售统一发票";
    case 7: return "增值税普通发票";
    case 25: return "增值税普通发票(卷票)";
    case 26: return "增值税电子普通发票";
    case 28: return "增值税电子专用发票";
    }
    return "";
}

static void now(char *out, size_t n)
{
    time_t t = time(NULL);
    strftime(out, n, "%Y-%m-%d %H:%M:%S", localtime(&t));
}

/* ---- a growing text buffer ---- */
typedef struct { char *s; size_t len, cap; } buf;

static void put(buf *b, const char *s)
{
    size_t l = strlen(s);
    if (b->len + l + 1 > b->cap) {
        b->cap = (b->len + l + 1) * 2;
        b->s = realloc(b->s, b->cap);
    }
    memcpy(b->s + b->len, s, l + 1);
    b->len += l;
}

static void put_json(buf *b, const char *s)
{
    char c[8];
    put(b, "\"");
    for (; *s; s++) {
        if (*s == '"' || *s == '\\') { c[0] = '\\'; c[1] = *s; c[2] = 0; }
        else if ((unsigned char)*s < 0x20) snprintf(c, sizeof c, "\\u%04x", *s);
        else { c[0] = *s; c[1] = 0; }
        put(b, c);
    }
    put(b, "\"");
}

static void put_kv(buf *b, const char *k, const char *v)
{
    put(b, ",");
    put_json(b, k);
    put(b, ":");
    put_json(b, v);
}

static void put_xml(buf *b, const char *tag, const char *v)
{
    char c[2] = {0, 0};
    put(b, "<"); put(b, tag); put(b, ">");
    for (; *v; v++) {
        if (*v == '&') put(b, "&amp;");
        else if (*v == '<') put(b, "&lt;");
        else if (*v == '>') put(b, "&gt;");
        else { c[0] = *v; put(b, c); }
    }
    put(b, "</"); put(b, tag); put(b, ">");
}

/* ---- reading requests ---- */
static int utf8(char *o, unsigned c)
{
    if (c < 0x80) { o[0] = c; return 1; }
    if (c < 0x800) { o[0] = 0xC0 | c >> 6; o[1] = 0x80 | (c & 0x3F); return 2; }
    o[0] = 0xE0 | c >> 12; o[1] = 0x80 | ((c >> 6) & 0x3F); o[2] = 0x80 | (c & 0x3F);
    return 3;
}

/* the string (or bare) value of "key" in a JSON text; 0 when absent or null */
static int json_get(const char *js, const char *key, char *out, size_t n)
{
    char pat[80];
    const char *p = js, *q;
    size_t i = 0;
    snprintf(pat, sizeof pat, "\"%s\"", key);
    while ((p = strstr(p, pat))) {
        q = p + strlen(pat);
        p = q;
        while (*q == ' ' || *q == '\t' || *q == '\r' || *q == '\n') q++;
        if (*q != ':') continue;
        q++;
        while (*q == ' ' || *q == '\t' || *q == '\r' || *q == '\n') q++;
        if (*q != '"') {
            if (!strncmp(q, "null", 4)) return 0;
            while (*q && *q != ',' && *q != '}' && i + 1 < n) out[i++] = *q++;
            out[i] = 0;
            chomp(out);
            return 1;
        }
        for (q++; *q && *q != '"' && i + 4 < n; q++) {
            if (*q != '\\' || !q[1]) { out[i++] = *q; continue; }
            switch (*++q) {
            case 'n': out[i++] = '\n'; break;
            case 'r': out[i++] = '\r'; break;
            case 't': out[i++] = '\t'; break;
            case 'u': {
                char h[5] = {0};
                strncpy(h, q + 1, 4);
                i += utf8(out + i, (unsigned)strtoul(h, NULL, 16));
                q += 4;
                break;
            }
            default: out[i++] = *q;
            }
        }
        out[i] = 0;
        return 1;
    }
    return 0;
}

/* the text of <tag>...</tag> in an XML request; 0 when absent */
static int xml_get(const char *x, const char *tag, char *out, size_t n)
{
    char open[80], close[80];
    const char *p, *e;
    snprintf(open, sizeof open, "<%s>", tag);
    snprintf(close, sizeof close, "</%s>", tag);
    if (!(p = strstr(x, open)) || !(e = strstr(p, close))) return 0;
    p += strlen(open);
    snprintf(out, n, "%.*s", (int)(e - p < (long)n - 1 ? e - p : (long)n - 1), p);
    return 1;
}

/* ---- database queries (JSPCDB SJKCX, SWUkeyC SBSJKCX) ---- */
static void query(const device *d, const char *sql, buf *b)
{
    sqlite3 *db;
    sqlite3_stmt *st;
    int i, k, r, first = 1;
    sqlite3_open(":memory:", &db);
    sqlite3_exec(db, "create table XXFP(FPDM text,FPHM text,KPRQ text,HJJE real,HJSE real);"
                     "create table zzs_fpkj(fpdm text,fphm text,kprq text,hjje real,se real,jshj real)", NULL, NULL, NULL);
    for (k = 0; k < 2; k++) {
        sqlite3_prepare_v2(db, k ? "insert into zzs_fpkj values(?,?,?,?,?,?+?)" : "insert into XXFP values(?,?,?,?,?)", -1, &st, NULL);
        for (i = 0; i < d->ninv; i++) {
            for (r = 0; r < 5; r++) sqlite3_bind_text(st, r + 1, d->inv[i][r], -1, SQLITE_TRANSIENT);
            if (k) {
                sqlite3_bind_text(st, 6, d->inv[i][3], -1, SQLITE_TRANSIENT);
                sqlite3_bind_text(st, 7, d->inv[i][4], -1, SQLITE_TRANSIENT);
            }
            sqlite3_step(st);
            sqlite3_reset(st);
        }
        sqlite3_finalize(st);
    }
    if (sqlite3_prepare_v2(db, sql, -1, &st, NULL) != 0) {
        put(b, "{\"returncode\":\"-5\"");
        put_kv(b, "returnmsg", sqlite3_errmsg(db));
        put(b, "}");
        sqlite3_close(db);
        return;
    }
    put(b, "{\"returncode\":\"0\",\"returnmsg\":\"成功\",\"table\":[");
    while (sqlite3_step(st) == SQLITE_ROW) {
        put(b, first ? "{" : ",{");
        first = 0;
        for (i = 0; i < sqlite3_column_count(st); i++) {
            const unsigned char *v = sqlite3_column_text(st, i);
            if (i) put(b, ",");
            put_json(b, sqlite3_column_name(st, i));
            put(b, ":");
            put_json(b, v ? (const char *)v : "");
        }
        put(b, "}");
    }
    put(b, "]}");
    sqlite3_finalize(st);
    sqlite3_close(db);
}

/* ---- the JSON libraries: JSPC, JSPCDB, SWUkeyC ---- */
static void error(buf *b, const char *code, const char *msg)
{
    put(b, "{\"returncode\":");
    put_json(b, code);
    put_kv(b, "returnmsg", msg);
    put(b, "}");
}

static void info_json(const device *d, buf *b)
{
    char t[32], code[128], *c;
    now(t, sizeof t);
    put(b, "{\"returncode\":\"0\",\"returnmsg\":\"成功\"");
    put_kv(b, "sbbh", d->sbbh);
    put_kv(b, "sksbbh", d->sbbh);
    put_kv(b, "fjh", "0");
    put_kv(b, "nsrsbh", d->nsrsbh);
    put_kv(b, "nsrmc", d->nsrmc);
    put_kv(b, "swjgdm", d->swjgdm);
    put_kv(b, "swjgmc", d->swjgmc);
    put_kv(b, "bbh", d->bbh);
    put_kv(b, "dqsz", t);
    put(b, ",\"fplxdm\":[");
    set(code, sizeof code, d->fplxdm);
    for (c = strtok(code, ","); c; c = strtok(NULL, ",")) {
        if (c != code) put(b, ",");
        put_json(b, c);
    }
    put(b, "],\"fplx\":[");
    set(code, sizeof code, d->fplxdm);
    for (c = strtok(code, ","); c; c = strtok(NULL, ",")) {
        put(b, c != code ? ",{\"fplxmc\":" : "{\"fplxmc\":");
        put_json(b, fplx_name(c));
        put_kv(b, "sccbrq", d->zxbsrq);
        put_kv(b, "ssrq", d->kpjzsj);
        put(b, "}");
    }
    put(b, "]}");
}

static int operate(const char *kind, const char *req, char **out)
{
    device d;
    char business[64] = "", v1[256] = "", v2[256] = "", sql[8192] = "";
    buf b = {0};
    json_get(req, "business", business, sizeof business);
    /* the SWUkeyC library also serves an SKP when the request names it */
    if (!strcmp(kind, "SWUKEY") && json_get(req, "sblx", v1, sizeof v1) && !strcmp(v1, "SKP")) kind = "SKP";
    if (!load(&d) || strcmp(d.kind, kind)) error(&b, "-1", "未检测到设备");
    else if (!strcmp(business, "SKSBXXCX") || !strcmp(business, "JKSJCX")) {
        if (json_get(req, "sbkl", v1, sizeof v1) && strcmp(v1, d.sbkl)) error(&b, "-2", "设备口令错误");
        else if (!strcmp(business, "SKSBXXCX")) info_json(&d, &b);
        else {
            /* monitoring data: last report date and invoicing deadline, from the device file */
            put(&b, "{\"returncode\":\"0\",\"returnmsg\":\"成功\"");
            put_kv(&b, "zxbsrq", d.zxbsrq);
            put_kv(&b, "bsqsrq", d.zxbsrq);
            put_kv(&b, "kpjzsj", d.kpjzsj);
            put_kv(&b, "bszzrq", d.kpjzsj);
            put(&b, "}");
        }
    } else if (!strcmp(business, "SBKLJY")) {
        json_get(req, "sbkl", v1, sizeof v1);
        error(&b, strcmp(v1, d.sbkl) ? "-2" : "0", strcmp(v1, d.sbkl) ? "设备口令错误" : "成功");
    } else if (!strcmp(business, "SBKLBG")) {
        json_get(req, "ysbkl", v1, sizeof v1);
        json_get(req, "xsbkl", v2, sizeof v2);
        if (strcmp(v1, d.sbkl)) error(&b, "-2", "设备口令错误");
        else if (!*v2 || !save("sbkl", v2)) error(&b, "-4", "设备口令修改失败");
        else error(&b, "0", "成功");
    } else if (!strcmp(business, "ZSKLYZ")) {
        json_get(req, "zskl", v1, sizeof v1);
        error(&b, strcmp(v1, d.zskl) ? "-3" : "0", strcmp(v1, d.zskl) ? "证书口令错误" : "成功");
    } else if (!strcmp(business, "ZSKLXG")) {
        json_get(req, "yzskl", v1, sizeof v1);
        json_get(req, "xzskl", v2, sizeof v2);
        if (strcmp(v1, d.zskl)) error(&b, "-3", "证书口令错误");
        else if (!*v2 || !save("zskl", v2)) error(&b, "-4", "证书口令修改失败");
        else error(&b, "0", "成功");
    } else if (!strcmp(business, "GBFW")) error(&b, "0", "成功");
    else if (!strcmp(business, "SJKCX") || !strcmp(business, "SBSJKCX")) {
        json_get(req, "sql", sql, sizeof sql);
        query(&d, sql, &b);
    } else {
        snprintf(v1, sizeof v1, "不支持的业务:%s", business);
        error(&b, "-9", v1);
    }
    *out = b.s;
    return (int)b.len;
}

/* text from one encoding to another, in a new buffer */
static char *convert(const char *to, const char *from, const char *in, size_t len)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = len * 4 + 4;
    char *out = calloc(1, left), *o = out, *i = (char *)in;
    if (cd != (iconv_t)-1) {
        iconv(cd, &i, &len, &o, &left);
        iconv_close(cd);
    }
    return out;
}

static void aes(const char *key, const unsigned char *in, int len, unsigned char *out, int enc)
{
    EVP_CIPHER_CTX *c = EVP_CIPHER_CTX_new();
    int n;
    EVP_CipherInit_ex(c, EVP_aes_128_ecb(), NULL, (const unsigned char *)key, NULL, enc);
    EVP_CIPHER_CTX_set_padding(c, 0);
    EVP_CipherUpdate(c, out, &n, in, len);
    EVP_CIPHER_CTX_free(c);
}

/* A request that is no JSON text comes framed: base64 of AES-128-ECB (zero padded) over GB18030
 * text, under one of the device file's aeskey lines; the reply goes back framed the same way.
 * No device, or no key that opens the request, fails the call (-1, -2) as a device does. */
static int framed(const char *kind, const char *req, char **out)
{
    device d;
    int len = (int)strlen(req), k, n;
    unsigned char *raw, *plain;
    char *text, *reply, *gbk;
    while (*req == ' ' || *req == '\r' || *req == '\n') req++;
    if (*req == '{') return operate(kind, req, out);
    *out = NULL;
    if (!load(&d)) return -1;
    raw = malloc(len + 4);
    plain = calloc(1, len + 4);
    n = EVP_DecodeBlock(raw, (const unsigned char *)req, len);
    while (len > 0 && req[len - 1] == '=') len--, n--;
    for (k = 0; n > 0 && n % 16 == 0 && k < d.nkey; k++) {
        if (strlen(d.aeskey[k]) != 16) continue;
        aes(d.aeskey[k], raw, n, plain, 0);
        if (plain[0] == '{') break;
    }
    free(raw);
    if (n <= 0 || n % 16 || k >= d.nkey) {
        free(plain);
        return -2;
    }
    text = convert("UTF-8", "GB18030", (char *)plain, strlen((char *)plain));
    free(plain);
    n = operate(kind, text, &reply);
    free(text);
    gbk = convert("GB18030", "UTF-8", reply, n);
    free(reply);
    n = ((int)strlen(gbk) + 15) / 16 * 16;
    raw = calloc(1, n + 16);
    memcpy(raw, gbk, strlen(gbk));
    free(gbk);
    aes(d.aeskey[k], raw, n, raw, 1);
    *out = malloc(n * 4 / 3 + 8);
    n = EVP_EncodeBlock((unsigned char *)*out, raw, n);
    free(raw);
    return n;
}

int JSPC_OperateDisk(const char *mw, char **refMw) { return framed("JSP", mw, refMw); }
int JSPCDB_OperateDisk(const char *mw, char **refMw) { return framed("JSP", mw, refMw); }
int UK_OperateDisk(const char *data, char **retdata) { return framed("SWUKEY", data, retdata); }

static int free_memory(char **p)
{
    free(*p);
    *p = NULL;
    return 0;
}
int JSP_FreeMemory(char **refMw) { return free_memory(refMw); }
int UK_FreeMemory(char **retdata) { return free_memory(retdata); }

/* ---- skpc.dll: XML in, XML written into the caller's buffer ---- */
int OperateDisk(const char *xml, char *outXml)
{
    device d;
    char v1[256] = "", v2[256] = "", t[32];
    buf b = {0};
    put(&b, "<?xml version=\"1.0\" encoding=\"gbk\"?>\n<business><body yylxdm=\"1\"><output>");
    if (!load(&d) || strcmp(d.kind, "SKP")) {
        put_xml(&b, "returncode", "-1");
        put_xml(&b, "returnmsg", "未检测到税控盘");
    } else if (xml_get(xml, "ykl", v1, sizeof v1)) {
        xml_get(xml, "xkl", v2, sizeof v2);
        if (strcmp(v1, d.sbkl)) {
            put_xml(&b, "returncode", "-2");
            put_xml(&b, "returnmsg", "税控盘口令错误");
        } else if ((xml_get(xml, "sbbh", t, sizeof t) && *t && strcmp(t, d.sbbh)) || !*v2 || !save("sbkl", v2)) {
            put_xml(&b, "returncode", "-4");
            put_xml(&b, "returnmsg", "税控盘口令修改失败");
        } else {
            put_xml(&b, "returncode", "0");
            put_xml(&b, "returnmsg", "成功");
        }
    } else if (xml_get(xml, "skpkl", v1, sizeof v1) && strcmp(v1, d.sbkl)) {
        put_xml(&b, "returncode", "-2");
        put_xml(&b, "returnmsg", "税控盘口令错误");
    } else if (strstr(xml, "id=\"JKSJCX\"")) {
        put_xml(&b, "returncode", "0");
        put_xml(&b, "returnmsg", "成功");
        put_xml(&b, "zxbsrq", d.zxbsrq);
        put_xml(&b, "bsqsrq", d.zxbsrq);
        put_xml(&b, "kpjzsj", d.kpjzsj);
        put_xml(&b, "bszzrq", d.kpjzsj);
    } else {
        char codes[128] = "", *c;
        set(v2, sizeof v2, d.fplxdm);
        for (c = strtok(v2, ","); c; c = strtok(NULL, ",")) strncat(codes, c, sizeof codes - strlen(codes) - 1);
        now(t, sizeof t);
        put_xml(&b, "returncode", "0");
        put_xml(&b, "returnmsg", "成功");
        put_xml(&b, "skpbh", d.sbbh);
        put_xml(&b, "nsrsbh", d.nsrsbh);
        put_xml(&b, "nsrmc", d.nsrmc);
        put_xml(&b, "swjgdm", d.swjgdm);
        put_xml(&b, "swjgmc", d.swjgmc);
        put_xml(&b, "fplxdm", codes);
        put_xml(&b, "dqsz", t);
        put_xml(&b, "bbh", d.bbh);
        put_xml(&b, "kpjh", "0");
    }
    put(&b, "</output></body></business>");
    snprintf(outXml, 65536, "%s", b.s);
    free(b.s);
    return 0;
}

/* the byte-buffer form of the same call (SeldaVik and GetDeviceMsg import it so): GB18030 text, 1 once answered */
int OperateDiskBytes(const char *xml, char *outXml)
{
    char *text;
    OperateDisk(xml, outXml);
    text = convert("GB18030", "UTF-8", outXml, strlen(outXml));
    snprintf(outXml, 65536, "%s", text);
    free(text);
    return 1;
}

/* ---- certificate calls: cryp_api (JSP, SKP, UKEY) and Sm2Clt (SWUKEY) ---- */
enum { ERR_OK = 0, ERR_NO_DEVICE = 1, ERR_PIN = 2, ERR_NOT_OPEN = 3, ERR_BUFFER = 4, ERR_WRITE = 5 };
static struct { int open; char kind[16]; } session;

static int open_kind(const char *kind)
{
    device d;
    if (!load(&d) || strcmp(d.kind, kind)) return ERR_NO_DEVICE;
    session.open = 1;
    set(session.kind, sizeof session.kind, kind);
    return ERR_OK;
}

static int opened(device *d)
{
    if (!session.open) return ERR_NOT_OPEN;
    if (!load(d) || strcmp(d->kind, session.kind)) return ERR_NO_DEVICE;
    return ERR_OK;
}

/* the certificate: numbered items, read back by GetCertInfo (25 bureau name, 27 company,
 * 70 certificate device number, 71 tax number, 83 bureau code) */
static int read_cert(unsigned char *cert, int *len)
{
    device d;
    char text[2048];
    int err = opened(&d), n;
    if (err) return err;
    n = snprintf(text, sizeof text, "25=%s\n27=%s\n70=%s0%s\n71=%s\n83=%s\n", d.swjgmc, d.nsrmc,
                 kind_prefix(d.kind), d.sbbh, d.nsrsbh, d.swjgdm);
    if (n > *len) return ERR_BUFFER;
    memcpy(cert, text, n);
    *len = n;
    return ERR_OK;
}

static int verify_pin(const char *pin)
{
    device d;
    int err = opened(&d);
    return err ? err : strcmp(pin ? pin : "", d.zskl) ? ERR_PIN : ERR_OK;
}

static int change_pin(const char *old, const char *pin)
{
    int err = verify_pin(old);
    if (err) return err;
    return pin && *pin && save("zskl", pin) ? ERR_OK : ERR_WRITE;
}

/* hello: the device number and a fresh nonce; auth: the device number over the server packet */
static int client_hello(unsigned char *out, int *len)
{
    device d;
    char text[256];
    int err = opened(&d), n;
    if (err) return err;
    n = snprintf(text, sizeof text, "HELLO|%s|%08lx%08lx", d.sbbh, (unsigned long)time(NULL), (unsigned long)random());
    if (n > *len) return ERR_BUFFER;
    memcpy(out, text, n);
    *len = n;
    return ERR_OK;
}

static int client_auth(const unsigned char *packet, int packetLen, unsigned char *out, int *len)
{
    device d;
    unsigned sum = 0;
    char text[256];
    int err = opened(&d), n, i;
    if (err) return err;
    for (i = 0; i < packetLen; i++) sum = sum * 31 + packet[i];
    n = snprintf(text, sizeof text, "AUTH|%s|%08x", d.sbbh, sum);
    if (n > *len) return ERR_BUFFER;
    memcpy(out, text, n);
    *len = n;
    return ERR_OK;
}

static const char *error_text(int code)
{
    switch (code) {
    case ERR_OK: return "成功";
    case ERR_NO_DEVICE: return "未检测到设备";
    case ERR_PIN: return "证书口令错误";
    case ERR_NOT_OPEN: return "设备未打开";
    case ERR_BUFFER: return "缓冲区不足";
    case ERR_WRITE: return "口令修改失败";
    }
    return "未知错误";
}

int Crypt_OpenDevice(void **device, const char *container, const char *csp, int flag, int reserved)
{
    const char *kind = strstr(csp, "Alritec") ? "JSP" : strstr(csp, "NISEC") ? "SKP" : strstr(csp, "SWUKey") ? "SWUKEY" : "UKEY";
    *device = &session;
    return open_kind(kind);
}
int Crypt_CloseDevice(void *device) { session.open = 0; return ERR_OK; }
int Crypt_ReadCert(void *device, unsigned char *cert, int *certLen) { return read_cert(cert, certLen); }
int Crypt_VerifyPin(void *device, const char *pin) { return verify_pin(pin); }
int Crypt_ChangePin(void *device, const char *oldPin, const char *newPin) { return change_pin(oldPin, newPin); }
int Crypt_ClientHello(void *device, unsigned char *hello, int *len) { return client_hello(hello, len); }
int Crypt_ClientAuth(void *device, const unsigned char *packet, int packetLen, unsigned char *auth, int *len) { return client_auth(packet, packetLen, auth, len); }
const char *Crypt_GetErrorMsg(int code) { return error_text(code); }

int Sm2_fnSm2Clt(void) { return 0; }
void *Sm2_CSm2Clt(void *storage) { return &session; }
int Sm2_Destroy(void *self) { return 0; }
int Sm2_OpenUsbkey(void *self, int a, const char *container, int b) { return open_kind("SWUKEY"); }
int Sm2_CloseUsbkey(void *self) { session.open = 0; return ERR_OK; }
int Sm2_ClientHello(void *self, unsigned char *hello, int *len, int flag) { return client_hello(hello, len); }
int Sm2_ClientAuth(void *self, const unsigned char *packet, int packetLen, unsigned char *auth, int *len) { return client_auth(packet, packetLen, auth, len); }
int Sm2_ReadCert(void *self, unsigned char *cert, int *len, int flag) { return read_cert(cert, len); }
int Sm2_VerifyPin(void *self, const char *pin) { return verify_pin(pin); }
int Sm2_ChangePin(void *self, const char *oldPin, const char *newPin) { return change_pin(oldPin, newPin); }
const char *Sm2_Err2Str(void *self, int code) { return error_text(code); }

/* decodecert.dll: one numbered item of a certificate read above */
int GetCertInfo(int certLen, const unsigned char *cert, int type, int *a0, int *infoLen, char *info)
{
    char text[2048], key[16], *line;
    snprintf(text, sizeof text, "%.*s", certLen, (const char *)cert);
    snprintf(key, sizeof key, "%d=", type);
    for (line = strtok(text, "\n"); line; line = strtok(NULL, "\n")) {
        if (strncmp(line, key, strlen(key))) continue;
        line += strlen(key);
        if ((int)strlen(line) >= *infoLen) return ERR_BUFFER;
        strcpy(info, line);
        *infoLen = (int)strlen(line);
        return ERR_OK;
    }
    return ERR_NO_DEVICE;
}

/* ---- setupapi.dll: the present device's disk and USB instance ids ---- */
typedef struct { unsigned cbSize; unsigned char ClassGuid[16]; unsigned DevInst; void *Reserved; } SP_DEVINFO_DATA;
typedef struct { int n; char id[2][256]; } devlist;

void *SetupDiGetClassDevs(const unsigned char *guid, const char *enumerator, void *parent, int flags)
{
    static const unsigned char disk[4] = {0x07, 0x63, 0xf5, 0x53}, usb[4] = {0x10, 0xbf, 0xdc, 0xa5};
    devlist *l = calloc(1, sizeof *l);
    device d;
    const char *id = NULL;
    if (load(&d)) {
        int isdisk = !memcmp(guid, disk, 4), isusb = !memcmp(guid, usb, 4);
        if (!strcmp(d.kind, "JSP")) id = isdisk ? "USBSTOR\\DISK&VEN_ALRITEC&PROD_JSP_SHUIKONG&REV_1.00" : isusb ? "USB\\VID_101D&PID_0003" : NULL;
        else if (!strcmp(d.kind, "SWUKEY")) id = isdisk ? "USBSTOR\\DISK&VEN_CHINATAX&PROD_SWUKEY&REV_1.00" : isusb ? "USB\\VID_101D&PID_0005" : NULL;
        else if (!strcmp(d.kind, "SKP")) id = isdisk ? "USBSTOR\\DISK&VEN_NISEC&PROD_TCG-01&REV_1.00" : isusb ? "USB\\VID_1432&PID_07DC" : NULL;
        else if (isusb) id = "USB\\VID_1EA8&PID_C00D";
        if (id) snprintf(l->id[l->n++], 256, "%s\\%s", id, d.sbbh);
    }
    return l;
}

int SetupDiEnumDeviceInfo(devlist *l, unsigned index, SP_DEVINFO_DATA *data)
{
    if ((int)index >= l->n) return 0;
    data->DevInst = index;
    return 1;
}

int SetupDiGetDeviceInstanceId(devlist *l, SP_DEVINFO_DATA *data, char *id, int size, int *required)
{
    if ((int)data->DevInst >= l->n || (int)strlen(l->id[data->DevInst]) >= size) return 0;
    strcpy(id, l->id[data->DevInst]);
    if (required) *required = (int)strlen(id) + 1;
    return 1;
}

int SetupDiDestroyDeviceInfoList(devlist *l)
{
    free(l);
    return 1;
}

/* Also the stand-in for rpcrt4.dll's UuidCreateSequential (035 UuidHelper): a time-based (version 1)
 * UUID from the 100 ns count since 1582-10-15, rising on every call, with a random clock sequence and
 * node (multicast bit set, as for a node with no network card) fixed per process. Returns RPC_S_OK. */
typedef struct { unsigned int data1; unsigned short data2, data3; unsigned char data4[8]; } UUID;

int UuidCreateSequential(UUID *uuid)
{
    static unsigned long long last;
    static unsigned char seqnode[8];
    struct timespec ts;
    unsigned long long t;
    if (!last) { srand((unsigned)time(NULL) ^ (unsigned)clock()); for (int i = 0; i < 8; i++) seqnode[i] = (unsigned char)rand(); seqnode[0] = (seqnode[0] & 0x3f) | 0x80; seqnode[2] |= 0x01; }
    clock_gettime(CLOCK_REALTIME, &ts);
    t = (unsigned long long)ts.tv_sec * 10000000ULL + ts.tv_nsec / 100 + 0x01B21DD213814000ULL;
    if (t <= last) t = last + 1;
    last = t;
    uuid->data1 = (unsigned int)t;
    uuid->data2 = (unsigned short)(t >> 32);
    uuid->data3 = (unsigned short)(((t >> 48) & 0x0fff) | 0x1000);
    memcpy(uuid->data4, seqnode, 8);
    return 0;
}
