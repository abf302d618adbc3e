/*
 * PowerSpecLibrary(PC).dll: the CRC and string encryption library that
 * Torlalor.LorvoRix.Common.SecurityServices.NativeMethods calls (the product's own code, missing
 * from the first commit).
 * - CRCString: CRC-32 (IEEE 802.3) of a UTF-16 text, as 8 hexadecimal digits.
 * - CrcLicenseKey: the 6 check digits of a licence key: the CRC-32 of its text, modulo 1 000 000.
 * - CalculateCRCPcidXmlFile: the CRC-32 of a text (a PCID XML file's), in decimal without leading
 *   zeros (at most 10 digits; the caller pads it to 10).
 * - Encrypt / Decrypt: XTEA in counter mode over the UTF-16 code units; the cipher text is
 *   4 hexadecimal digits per code unit.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

static const uint32_t s_Key[4] = { 0x7E3A91C5, 0x2B6F0D48, 0xC4D1853A, 0x59E27B16 };

static uint32_t crc32_update(uint32_t crc, const uint8_t *data, size_t length)
{
	size_t i;
	int bit;
	for (i = 0; i < length; i++)
	{
		crc ^= data[i];
		for (bit = 0; bit < 8; bit++)
			crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
	}
	return crc;
}

static size_t length16(const uint16_t *text)
{
	size_t n = 0;
	while (text[n] != 0)
		n++;
	return n;
}

/* One XTEA block (64 rounds) of the counter value. */
static uint64_t xtea(uint64_t counter)
{
	uint32_t v0 = (uint32_t)counter, v1 = (uint32_t)(counter >> 32), sum = 0;
	int round;
	for (round = 0; round < 32; round++)
	{
		v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + s_Key[sum & 3]);
		sum += 0x9E3779B9u;
		v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + s_Key[(sum >> 11) & 3]);
	}
	return ((uint64_t)v1 << 32) | v0;
}

static uint16_t keystream(size_t index)
{
	return (uint16_t)(xtea(index / 4) >> (16 * (index % 4)));
}

EXPORT int64_t CRCString(const uint16_t *data, uint16_t *crc)
{
	uint32_t value = 0xFFFFFFFFu;
	size_t i, n = length16(data);
	char digits[9];
	for (i = 0; i < n; i++)
	{
		uint8_t bytes[2] = { (uint8_t)data[i], (uint8_t)(data[i] >> 8) };
		value = crc32_update(value, bytes, 2);
	}
	value = ~value;
	snprintf(digits, sizeof digits, "%08X", value);
	for (i = 0; i < 9; i++)
		crc[i] = (uint16_t)digits[i];
	return value;
}

EXPORT void CrcLicenseKey(const char *key, char *checkDigits)
{
	uint32_t value = ~crc32_update(0xFFFFFFFFu, (const uint8_t *)key, strlen(key));
	snprintf(checkDigits, 7, "%06u", value % 1000000u);
}

/* The answer is also returned as a copy, which the caller's marshaller frees. */
EXPORT char *CalculateCRCPcidXmlFile(const char *text, char *crc)
{
	uint32_t value = ~crc32_update(0xFFFFFFFFu, (const uint8_t *)text, strlen(text));
	snprintf(crc, 11, "%u", value);
	return strdup(crc);
}

EXPORT int64_t Encrypt(const uint16_t *text, uint16_t *cipher)
{
	static const char hex[] = "0123456789ABCDEF";
	size_t i, n = length16(text);
	int digit;
	for (i = 0; i < n; i++)
	{
		uint16_t unit = text[i] ^ keystream(i);
		for (digit = 0; digit < 4; digit++)
			cipher[4 * i + digit] = (uint16_t)hex[(unit >> (12 - 4 * digit)) & 0xF];
	}
	cipher[4 * n] = 0;
	return (int64_t)(4 * n);
}

EXPORT int32_t Decrypt(const uint16_t *cipher, uint16_t *text)
{
	size_t i, n = length16(cipher);
	int digit;
	text[0] = 0;
	if (n == 0 || n % 4 != 0)
		return -1;
	for (i = 0; i < n / 4; i++)
	{
		uint16_t unit = 0;
		for (digit = 0; digit < 4; digit++)
		{
			uint16_t c = cipher[4 * i + digit];
			int value = c >= '0' && c <= '9' ? c - '0' : c >= 'A' && c <= 'F' ? c - 'A' + 10 : c >= 'a' && c <= 'f' ? c - 'a' + 10 : -1;
			if (value < 0)
			{
				text[0] = 0;
				return -1;
			}
			unit = (uint16_t)((unit << 4) | value);
		}
		text[i] = unit ^ keystream(i);
	}
	text[n / 4] = 0;
	return (int32_t)(n / 4);
}
