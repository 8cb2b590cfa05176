/*
 * Stand-in for the Windows ShellLink COM object that 001 admin_func creates (ShellLinkHelper, through
 * ole32.dll's CoCreateInstance): libole32.so with CoCreateInstance for CLSID_ShellLink, giving an object
 * with the IShellLinkW and IPersistFile members admin_func calls. The Set* members keep the target,
 * arguments, working directory, icon, description and show command; IPersistFile.Save writes them as
 * a shell link (.lnk) file: the header, a LinkInfo with the target as local base path, and the
 * Unicode strings. The other members answer E_NOTIMPL. Mono passes LPTStr as UTF-8 and LPWStr as
 * UTF-16 here. Mono looks for ole32.dll from its own library, so the folder of libole32.so must be on
 * LD_LIBRARY_PATH. Built as libole32.so (see ShellLink.csproj).
 */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { unsigned int d1; unsigned short d2, d3; unsigned char d4[8]; } GUID;
typedef long HRESULT;
#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002L)
#define E_NOTIMPL ((HRESULT)0x80004001L)
#define E_FAIL ((HRESULT)0x80004005L)
#define CLASS_E_CLASSNOTAVAILABLE ((HRESULT)0x80040111L)

enum { PATH, ARGS, DIR, ICON, DESC, NSTR };

typedef struct link
{
    void **shellLink;  /* IShellLinkW: this pointer */
    void **persistFile; /* IPersistFile: this pointer + 1 */
    unsigned refs;
    char *text[NSTR];
    int icon, show;
} link;

static const unsigned char CLSID_ShellLink[16] = { 0x01, 0x14, 0x02, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 };
static const unsigned int IID_Unknown = 0x00000000, IID_ShellLinkW = 0x000214F9, IID_PersistFile = 0x0000010B, IID_Persist = 0x0000010C;

static link *of(void *self, int persist) { return (link *)((void ***)self - persist); }

static HRESULT query(link *l, const GUID *iid, void **out)
{
    const unsigned char *tail = (const unsigned char *)iid + 4;
    *out = NULL;
    if (memcmp(tail, CLSID_ShellLink + 4, 12)) return E_NOINTERFACE;
    if (iid->d1 == IID_Unknown || iid->d1 == IID_ShellLinkW) *out = &l->shellLink;
    else if (iid->d1 == IID_PersistFile || iid->d1 == IID_Persist) *out = &l->persistFile;
    else return E_NOINTERFACE;
    l->refs++;
    return S_OK;
}

static unsigned release(link *l)
{
    if (--l->refs) return l->refs;
    for (int i = 0; i < NSTR; i++) free(l->text[i]);
    free(l);
    return 0;
}

static HRESULT keep(void *self, int which, const char *s)
{
    link *l = of(self, 0);
    free(l->text[which]);
    l->text[which] = strdup(s ? s : "");
    return S_OK;
}

static HRESULT sl_query(void *self, const GUID *iid, void **out) { return query(of(self, 0), iid, out); }
static unsigned sl_addref(void *self) { return ++of(self, 0)->refs; }
static unsigned sl_release(void *self) { return release(of(self, 0)); }
static HRESULT notimpl(void) { return E_NOTIMPL; }
static HRESULT sl_setdescription(void *self, const char *s) { return keep(self, DESC, s); }
static HRESULT sl_setworkingdirectory(void *self, const char *s) { return keep(self, DIR, s); }
static HRESULT sl_setarguments(void *self, const char *s) { return keep(self, ARGS, s); }
static HRESULT sl_setshowcmd(void *self, int show) { of(self, 0)->show = show; return S_OK; }
static HRESULT sl_seticonlocation(void *self, const char *s, int icon) { of(self, 0)->icon = icon; return keep(self, ICON, s); }
static HRESULT sl_setpath(void *self, const char *s) { return keep(self, PATH, s); }

static HRESULT pf_query(void *self, const GUID *iid, void **out) { return query(of(self, 1), iid, out); }
static unsigned pf_addref(void *self) { return ++of(self, 1)->refs; }
static unsigned pf_release(void *self) { return release(of(self, 1)); }
static HRESULT pf_getclassid(void *self, GUID *id) { memcpy(id, CLSID_ShellLink, 16); return S_OK; }

/* text converted between encodings through iconv; the result is malloc'd, *outlen its byte count */
static char *convert(const char *to, const char *from, const char *in, size_t inlen, size_t *outlen)
{
    iconv_t cd = iconv_open(to, from);
    size_t room = inlen * 4 + 4, left = room;
    char *out = calloc(1, room), *p = out, *src = (char *)in;
    if (cd == (iconv_t)-1) { free(out); return NULL; }
    iconv(cd, &src, &inlen, &p, &left);
    iconv_close(cd);
    *outlen = room - left;
    return out;
}

/* a StringData entry: character count, then UTF-16LE characters */
static void putstring(FILE *f, const char *s)
{
    size_t len;
    char *w = convert("UTF-16LE", "UTF-8", s, strlen(s), &len);
    unsigned short count = (unsigned short)(len / 2);
    fwrite(&count, 2, 1, f);
    fwrite(w, 1, len, f);
    free(w);
}

static void put32(FILE *f, unsigned int v) { fwrite(&v, 4, 1, f); }

static HRESULT pf_save(void *self, const unsigned short *name, int remember)
{
    link *l = of(self, 1);
    size_t n = 0, len;
    const char *target = l->text[PATH] ? l->text[PATH] : "";
    unsigned int flags = 0x02 | 0x80; /* HasLinkInfo, IsUnicode */
    unsigned int volume = 17, info = 0x1C + volume + (unsigned int)strlen(target) + 1 + 1;
    const int order[] = { DESC, DIR, ARGS, ICON }, bits[] = { 0x04, 0x10, 0x20, 0x40 };
    char *path;
    FILE *f;
    unsigned char zeros[40] = { 0 };
    if (!name) return E_FAIL;
    while (name[n]) n++;
    path = convert("UTF-8", "UTF-16LE", (const char *)name, n * 2, &len);
    f = path ? fopen(path, "wb") : NULL;
    free(path);
    if (!f) return E_FAIL;
    for (int i = 0; i < 4; i++) if (l->text[order[i]]) flags |= bits[i];
    /* ShellLinkHeader: size, CLSID, flags, attributes, three times, file size, icon, show command, hot key, reserved */
    put32(f, 0x4C);
    fwrite(CLSID_ShellLink, 16, 1, f);
    put32(f, flags);
    put32(f, 0x20);
    fwrite(zeros, 1, 28, f);
    put32(f, (unsigned int)l->icon);
    put32(f, (unsigned int)(l->show ? l->show : 1));
    fwrite(zeros, 1, 12, f);
    /* LinkInfo: volume ID and local base path (the target) */
    put32(f, info);
    put32(f, 0x1C);
    put32(f, 1);
    put32(f, 0x1C);
    put32(f, 0x1C + volume);
    put32(f, 0);
    put32(f, info - 1);
    put32(f, volume);
    put32(f, 3);
    put32(f, 0);
    put32(f, 0x10);
    fputc(0, f);
    fwrite(target, 1, strlen(target) + 1, f);
    fputc(0, f);
    for (int i = 0; i < 4; i++) if (l->text[order[i]]) putstring(f, l->text[order[i]]);
    put32(f, 0); /* terminal block */
    return fclose(f) ? E_FAIL : S_OK;
}

static void *shellLinkTable[21] = {
    sl_query, sl_addref, sl_release,
    notimpl, notimpl, notimpl,                 /* GetPath, GetIDList, SetIDList */
    notimpl, sl_setdescription,                /* GetDescription, SetDescription */
    notimpl, sl_setworkingdirectory,           /* GetWorkingDirectory, SetWorkingDirectory */
    notimpl, sl_setarguments,                  /* GetArguments, SetArguments */
    notimpl, notimpl, notimpl, sl_setshowcmd,  /* GetHotkey, SetHotkey, GetShowCmd, SetShowCmd */
    notimpl, sl_seticonlocation,               /* GetIconLocation, SetIconLocation */
    notimpl, notimpl, sl_setpath               /* SetRelativePath, Resolve, SetPath */
};

static void *persistFileTable[9] = {
    pf_query, pf_addref, pf_release, pf_getclassid,
    notimpl, notimpl, pf_save, notimpl, notimpl /* IsDirty, Load, Save, SaveCompleted, GetCurFile */
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, unsigned int context, const GUID *iid, void **out)
{
    link *l;
    HRESULT hr;
    *out = NULL;
    if (memcmp(clsid, CLSID_ShellLink, 16) || outer) return CLASS_E_CLASSNOTAVAILABLE;
    l = calloc(1, sizeof *l);
    l->shellLink = shellLinkTable;
    l->persistFile = persistFileTable;
    l->refs = 1;
    hr = query(l, iid, out);
    release(l);
    return hr;
}
