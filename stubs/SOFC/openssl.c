/*
 * Stand-in for the vendor "openssl.dll" wrapper that the C# parts P/Invoke (RSAHelper), with the
 * one function they call: RSAEncryptByPublicKey, RSA with PKCS#1 v1.5 padding over OpenSSL's
 * libcrypto. The key is Base64 DER (SubjectPublicKeyInfo, or a bare PKCS#1 RSA key); the data is
 * text and the cipher text comes back as Base64. The returned pointer is a per-thread buffer that
 * stays valid until the next call on the same thread. Built as libopenssl.so (see SOFC.csproj).
 */
#include <string.h>
#include <stdlib.h>
#include <openssl/evp.h>
#include <openssl/x509.h>
#include <openssl/rsa.h>

static __thread char *result = NULL;

static unsigned char *b64dec(const char *s, int *len)
{
    size_t n = strlen(s);
    unsigned char *out = malloc(n + 1);
    EVP_ENCODE_CTX *ctx = EVP_ENCODE_CTX_new();
    int l1 = 0, l2 = 0;
    EVP_DecodeInit(ctx);
    if (EVP_DecodeUpdate(ctx, out, &l1, (const unsigned char *)s, (int)n) < 0 || EVP_DecodeFinal(ctx, out + l1, &l2) < 0)
        l1 = -1, l2 = 0;
    EVP_ENCODE_CTX_free(ctx);
    *len = l1 + l2;
    return out;
}

static char *setresult(const unsigned char *data, int len, int base64)
{
    free(result);
    result = malloc(base64 ? 4 * ((len + 2) / 3) + 1 : (size_t)len + 1);
    if (base64)
        EVP_EncodeBlock((unsigned char *)result, data, len);
    else
    {
        memcpy(result, data, len);
        result[len] = 0;
    }
    return result;
}

static EVP_PKEY *readkey(const char *b64)
{
    int len;
    unsigned char *der = b64dec(b64, &len);
    const unsigned char *p = der;
    EVP_PKEY *key = NULL;
    if (len > 0)
    {
        key = d2i_PUBKEY(NULL, &p, len);
        if (!key)
        {
            p = der;
            key = d2i_PublicKey(EVP_PKEY_RSA, NULL, &p, len);
        }
    }
    free(der);
    return key;
}

/* An empty string means the key or the encryption failed. */
char *RSAEncryptByPublicKey(const char *data, const char *keyb64)
{
    EVP_PKEY *key = readkey(keyb64);
    EVP_PKEY_CTX *ctx = key ? EVP_PKEY_CTX_new(key, NULL) : NULL;
    unsigned char *out = NULL;
    size_t outlen = 0;
    char *ret = setresult((const unsigned char *)"", 0, 0);
    if (ctx && EVP_PKEY_encrypt_init(ctx) > 0 && EVP_PKEY_CTX_set_rsa_padding(ctx, RSA_PKCS1_PADDING) > 0)
    {
        outlen = (size_t)EVP_PKEY_get_size(key);
        out = malloc(outlen);
        if (EVP_PKEY_encrypt(ctx, out, &outlen, (const unsigned char *)data, strlen(data)) > 0)
            ret = setresult(out, (int)outlen, 1);
    }
    free(out);
    EVP_PKEY_CTX_free(ctx);
    EVP_PKEY_free(key);
    return ret;
}
