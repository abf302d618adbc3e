/*
 * Stand-in for the licence library LicenseManager(PC)_PowerSpec.dll (a licence manager and its
 * licence server, which cannot be had here). It always refuses: no licence is valid (access
 * level 0, no expiry date, no licence file contents), every entered key is rejected, every CE
 * device licence is refused, and GetPowerSpecEncryptedString hands out nothing.
 * The PC id it reports is derived from this machine (/etc/machine-id, else the host name):
 * "PS" and six hex digits. Strings marked Unicode in the DllImports are UTF-16, the others ANSI.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t wchar16;

#define EXPORT __attribute__((visibility("default")))

/* NativeLicenseErrorCode values the caller turns into exceptions. */
#define LICENSE_NONE 0
#define LICENSE_NON_AUTHORIZED 1
#define LICENSE_INVALID (-2)

/* Copies an ASCII text into a UTF-16 buffer of length characters, always terminated. */
static void put_utf16(wchar16 *buffer, int length, const char *text)
{
	int i = 0;
	if (buffer == NULL || length <= 0)
		return;
	for (; text[i] != '\0' && i < length - 1; i++)
		buffer[i] = (wchar16)(unsigned char)text[i];
	buffer[i] = 0;
}

/* The PC id of this machine: FNV-1a over /etc/machine-id (or the host name), "PS" + 6 hex digits. */
static void machine_pcid(char pcid[9])
{
	char source[256] = "";
	FILE *file = fopen("/etc/machine-id", "r");
	uint32_t hash = 2166136261u;
	size_t i;
	if (file != NULL)
	{
		if (fgets(source, sizeof source, file) == NULL)
			source[0] = '\0';
		fclose(file);
	}
	if (source[0] == '\0')
		gethostname(source, sizeof source - 1);
	for (i = 0; source[i] != '\0' && source[i] != '\n'; i++)
	{
		hash ^= (unsigned char)source[i];
		hash *= 16777619u;
	}
	snprintf(pcid, 9, "PS%06X", (unsigned)(hash & 0xFFFFFFu));
}

EXPORT short InitializeLicenseManager(const wchar16 *licensePath)
{
	(void)licensePath;
	return LICENSE_NONE;
}

EXPORT short InitializeCELicenseManager(const wchar16 *licensePath, const wchar16 *pcid, int ceDeviceType)
{
	(void)licensePath; (void)pcid; (void)ceDeviceType;
	return LICENSE_NON_AUTHORIZED;
}

EXPORT short GetDeviceID(wchar16 *buffer, int length)
{
	char pcid[9], line[10];
	machine_pcid(pcid);
	snprintf(line, sizeof line, "%s\n", pcid);
	put_utf16(buffer, length, line);
	return LICENSE_NONE;
}

/* No earlier PC id exists on this machine. */
EXPORT short GetOldDeviceID(wchar16 *buffer, int length)
{
	put_utf16(buffer, length, "");
	return LICENSE_NONE;
}

/* Not licensed: level 0 in bits 8 to 15. */
EXPORT unsigned int GetAccessLevel(void)
{
	return 0;
}

/* No licence, so no expiry date. */
EXPORT short GetExpirationDate(char *buffer, short length)
{
	if (buffer != NULL && length > 0)
		buffer[0] = '\0';
	return LICENSE_NONE;
}

/* Every key is rejected as invalid. */
EXPORT short UserEnteredLicenseKey(const char *licenseKey)
{
	(void)licenseKey;
	return LICENSE_INVALID;
}

/* No stored string is handed out. */
EXPORT int GetPowerSpecEncryptedString(int stringType, wchar16 *buffer)
{
	(void)stringType;
	if (buffer != NULL)
		buffer[0] = 0;
	return 0;
}

/* There is no licence file: its length is 0. */
EXPORT unsigned char GetLicenseFileContents(void *data, int *length)
{
	(void)data;
	if (length != NULL)
		*length = 0;
	return 0;
}

EXPORT void DisposeLicenseManager(void)
{
}

/* The PC id is derived from the machine, never newly created. */
EXPORT unsigned char IsNewPcidCreated(void)
{
	return 0;
}

/* length random decimal digits. */
EXPORT short GenerateRandomNumber(char *buffer, int length)
{
	static int seeded;
	int i;
	if (!seeded)
	{
		srand((unsigned)time(NULL) ^ (unsigned)getpid());
		seeded = 1;
	}
	if (buffer == NULL || length < 0)
		return LICENSE_INVALID;
	for (i = 0; i < length; i++)
		buffer[i] = (char)('0' + rand() % 10);
	buffer[length] = '\0';
	return LICENSE_NONE;
}
