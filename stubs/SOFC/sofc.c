/*
 * Stand-in for the vendor PKCS#7 toolkit SOFC.dll that the CaEncrypt classes P/Invoke, over
 * OpenSSL's libcrypto: alritec_PKCS7_signedAndEnvelopedMulti signs the data with the key and
 * certificate of a PKCS#12 file and envelopes it for a recipient certificate (a PKCS#7
 * signedAndEnveloped message, DER); alritec_PKCS7_unpackMulti opens such a message with the
 * recipient's PKCS#12 file, checks the signature and the signer's certificate against the trust
 * chain, and hands back the data, the signer certificate, subject and serial number. Certificates
 * are PEM or Base64 DER; a trust text holds one or more of them (PEM blocks, or Base64 separated by
 * commas). An output buffer of NULL (or too small) only reports the needed length. A call returns 0,
 * or 1 with the reason kept for alritec_PKCS7_getLastError (codes 1101-1114 as CaEncrypt lists them).
 * Built as libSOFC.so (see SOFC.csproj).
 */
#include <string.h>
#include <stdlib.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/pkcs7.h>
#include <openssl/pkcs12.h>
#include <openssl/x509.h>
#include <openssl/x509_vfy.h>

static __thread int lastError = 0;

static int fail(int code)
{
    lastError = code;
    return 1;
}

int alritec_PKCS7_getLastError(void)
{
    return lastError;
}

/* one certificate from PEM text, Base64 DER text or raw DER */
static X509 *readcert(const unsigned char *data, int len)
{
    X509 *x = NULL;
    const unsigned char *p = data;
    if (len <= 0) return NULL;
    if (memmem(data, len, "-----BEGIN", 10))
    {
        BIO *b = BIO_new_mem_buf(data, len);
        x = PEM_read_bio_X509(b, NULL, NULL, NULL);
        BIO_free(b);
        return x;
    }
    x = d2i_X509(NULL, &p, len);
    if (!x)
    {
        unsigned char *der = malloc(len + 1);
        EVP_ENCODE_CTX *ctx = EVP_ENCODE_CTX_new();
        int l1 = 0, l2 = 0;
        EVP_DecodeInit(ctx);
        if (EVP_DecodeUpdate(ctx, der, &l1, data, len) >= 0 && EVP_DecodeFinal(ctx, der + l1, &l2) >= 0)
        {
            p = der;
            x = d2i_X509(NULL, &p, l1 + l2);
        }
        EVP_ENCODE_CTX_free(ctx);
        free(der);
    }
    return x;
}

static X509_STORE *readtrusts(const char *text)
{
    X509_STORE *store = X509_STORE_new();
    int n = 0;
    X509 *x;
    if (!text) return store;
    if (strstr(text, "-----BEGIN"))
    {
        BIO *b = BIO_new_mem_buf(text, -1);
        while ((x = PEM_read_bio_X509(b, NULL, NULL, NULL)))
        {
            n += X509_STORE_add_cert(store, x);
            X509_free(x);
        }
        BIO_free(b);
    }
    else
    {
        char *copy = strdup(text), *save = NULL;
        for (char *t = strtok_r(copy, ",;", &save); t; t = strtok_r(NULL, ",;", &save))
            if ((x = readcert((const unsigned char *)t, (int)strlen(t))))
            {
                n += X509_STORE_add_cert(store, x);
                X509_free(x);
            }
        free(copy);
    }
    if (n == 0)
    {
        X509_STORE_free(store);
        return NULL;
    }
    return store;
}

static int verifycert(X509_STORE *store, X509 *x)
{
    X509_STORE_CTX *ctx = X509_STORE_CTX_new();
    int ok = X509_STORE_CTX_init(ctx, store, x, NULL) == 1 && X509_verify_cert(ctx) == 1;
    X509_STORE_CTX_free(ctx);
    return ok;
}

static int readpfx(const unsigned char *pfx, int len, const char *pwd, EVP_PKEY **key, X509 **cert)
{
    const unsigned char *p = pfx;
    PKCS12 *p12 = pfx && len > 0 ? d2i_PKCS12(NULL, &p, len) : NULL;
    int code = 0;
    if (!p12) return 1109;
    if (!PKCS12_parse(p12, pwd ? pwd : "", key, cert, NULL)) code = 1108;
    else if (!*key || !*cert) code = 1109;
    PKCS12_free(p12);
    return code;
}

/* copies len bytes when they fit; always reports the length */
static int put(unsigned char *out, int *outlen, const void *data, int len)
{
    int fits = out && *outlen >= len;
    if (fits) memcpy(out, data, len);
    *outlen = len;
    return fits;
}

int alritec_PKCS7_signedAndEnvelopedMulti(const char *pB64Trusts, const char *pEncB64Cert,
    const unsigned char *pSigPfx, int iSigPfxLen, const char *pPasswd, const unsigned char *pInData, int iInDataLen,
    unsigned char *pOutData, int *pIOutDataLen)
{
    X509_STORE *store = NULL;
    X509 *enc = NULL, *sig = NULL;
    EVP_PKEY *key = NULL;
    PKCS7 *p7 = NULL;
    BIO *bio = NULL;
    unsigned char *der = NULL;
    int code = 0, len;
    if (!pEncB64Cert || !pInData || iInDataLen < 0 || !pIOutDataLen) return fail(1101);
    if (!(store = readtrusts(pB64Trusts))) code = 1102;
    else if (!(enc = readcert((const unsigned char *)pEncB64Cert, (int)strlen(pEncB64Cert)))) code = 1103;
    else if (!verifycert(store, enc)) code = 1104;
    else code = readpfx(pSigPfx, iSigPfxLen, pPasswd, &key, &sig);
    if (!code)
    {
        p7 = PKCS7_new();
        if (!PKCS7_set_type(p7, NID_pkcs7_signedAndEnveloped) || !PKCS7_set_cipher(p7, EVP_aes_128_cbc())
            || !PKCS7_add_recipient(p7, enc)) code = 1106;
        else if (!PKCS7_add_signature(p7, sig, key, EVP_sha256()) || !PKCS7_add_certificate(p7, sig)) code = 1112;
        else if (!(bio = PKCS7_dataInit(p7, NULL)) || BIO_write(bio, pInData, iInDataLen) != iInDataLen
            || BIO_flush(bio) <= 0 || !PKCS7_dataFinal(p7, bio)) code = 1110;
        else if ((len = i2d_PKCS7(p7, &der)) <= 0) code = 1105;
        else put(pOutData, pIOutDataLen, der, len);
    }
    OPENSSL_free(der);
    BIO_free_all(bio);
    PKCS7_free(p7);
    EVP_PKEY_free(key);
    X509_free(sig);
    X509_free(enc);
    X509_STORE_free(store);
    return code ? fail(code) : 0;
}

int alritec_PKCS7_unpackMulti(const char *pB64Trusts, const unsigned char *pDecPfx, int iDecPfxLen, const char *pPasswd,
    const unsigned char *pInData, int iInDataLen, unsigned char *pSigCert, int *pISigCertLen,
    unsigned char *pOutData, int *pIOutDataLen, unsigned char *pSubject, int *pISubjectLen,
    unsigned char *pSerial, int *pISerialLen)
{
    X509_STORE *store = NULL;
    X509 *cert = NULL, *expected = NULL, *signer = NULL;
    EVP_PKEY *key = NULL;
    PKCS7 *p7 = NULL;
    BIO *bio = NULL, *plain = BIO_new(BIO_s_mem());
    STACK_OF(PKCS7_SIGNER_INFO) *sinfos;
    PKCS7_SIGNER_INFO *si;
    const unsigned char *p = pInData;
    unsigned char buf[4096], *der = NULL;
    char *text;
    int code = 0, n, len;
    if (!pInData || iInDataLen <= 0 || !pIOutDataLen) return fail(1101);
    if (!(store = readtrusts(pB64Trusts))) code = 1102;
    else if ((code = readpfx(pDecPfx, iDecPfxLen, pPasswd, &key, &cert)) != 0) ;
    else if (!(p7 = d2i_PKCS7(NULL, &p, iInDataLen)) || !PKCS7_type_is_signedAndEnveloped(p7)) code = 1106;
    else if (!(bio = PKCS7_dataDecode(p7, key, NULL, cert))) code = 1111;
    else
    {
        while ((n = BIO_read(bio, buf, sizeof buf)) > 0) BIO_write(plain, buf, n);
        sinfos = PKCS7_get_signer_info(p7);
        if (!sinfos || sk_PKCS7_SIGNER_INFO_num(sinfos) < 1) code = 1113;
        else
        {
            si = sk_PKCS7_SIGNER_INFO_value(sinfos, 0);
            if (!(signer = X509_find_by_issuer_and_serial(p7->d.signed_and_enveloped->cert,
                     si->issuer_and_serial->issuer, si->issuer_and_serial->serial))) code = 1103;
            else if (PKCS7_signatureVerify(bio, p7, si, signer) <= 0) code = 1113;
            else if (!verifycert(store, signer)) code = 1104;
        }
    }
    if (!code && pSigCert && pISigCertLen)
    {
        /* a given signer certificate must be the one that signed; a blank buffer receives it */
        if ((expected = readcert(pSigCert, *pISigCertLen)))
        {
            if (X509_cmp(expected, signer) != 0) code = 1113;
        }
        else if ((len = i2d_X509(signer, &der)) > 0)
            put(pSigCert, pISigCertLen, der, len);
    }
    if (!code)
    {
        len = (int)BIO_get_mem_data(plain, &text);
        put(pOutData, pIOutDataLen, text, len);
        if (pISubjectLen)
        {
            char *s = X509_NAME_oneline(X509_get_subject_name(signer), NULL, 0);
            put(pSubject, pISubjectLen, s, (int)strlen(s));
            OPENSSL_free(s);
        }
        if (pISerialLen)
        {
            BIGNUM *bn = ASN1_INTEGER_to_BN(X509_get_serialNumber(signer), NULL);
            char *s = BN_bn2hex(bn);
            put(pSerial, pISerialLen, s, (int)strlen(s));
            OPENSSL_free(s);
            BN_free(bn);
        }
    }
    OPENSSL_free(der);
    X509_free(expected);
    BIO_free_all(bio);
    BIO_free(plain);
    PKCS7_free(p7);
    EVP_PKEY_free(key);
    X509_free(cert);
    X509_STORE_free(store);
    return code ? fail(code) : 0;
}
