/*
 * Stand-in for rapi.dll, the Windows CE remote API (ActiveSync / Windows Mobile Device Center), and for
 * the handheld behind it (a device). Only the calls that Torlalor.LorvoRix.RemoteDeviceManagement makes.
 *
 * The handheld is a folder: the environment variable RAPI_DEVICE names it (the sync start sets it to
 * "<data folder>/Handheld"). A device path "\eMMC\Reports\x.xml" is the file "<folder>/eMMC/Reports/x.xml".
 * The handheld's registry values are in the file "<folder>.reg", an INI file of key sections:
 *     [HKEY_LOCAL_MACHINE\Software\Torlalor\QC5100]
 *     Reports=\eMMC\Reports\
 * Every value is a string (REG_SZ). No device is connected when the folder does not exist.
 * The stand-in runs no programs on the handheld: CeRapiInvoke answers as for a DLL the device lacks.
 * Strings are UTF-16 (WCHAR), handles pointer-sized, as in the real API.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fnmatch.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <unistd.h>

typedef uint16_t WCHAR;
typedef uint32_t DWORD;
typedef int32_t LONG;
typedef int32_t HRESULT;
typedef int32_t BOOL;

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_FILE_EXISTS 80
#define ERROR_ALREADY_EXISTS 183
#define ERROR_MORE_DATA 234
#define ERROR_MOD_NOT_FOUND 126
#define ERROR_INVALID_PARAMETER 87
#define E_FAIL ((HRESULT)0x80004005)
#define HRESULT_FROM_WIN32(x) ((HRESULT)(((x) & 0x0000FFFF) | 0x80070000))
#define REG_SZ 1
#define GENERIC_READ 0x80000000u
#define CREATE_NEW 1
#define CREATE_ALWAYS 2
#define OPEN_EXISTING 3
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define HKEY_LOCAL_MACHINE ((intptr_t)(int32_t)0x80000002)
#define EXPORT __attribute__((visibility("default")))

typedef struct
{
	DWORD dwFileAttributes;
	DWORD ftCreationTime[2];
	DWORD ftLastAccessTime[2];
	DWORD ftLastWriteTime[2];
	DWORD nFileSizeHigh;
	DWORD nFileSizeLow;
	DWORD dwOID;
	WCHAR cFileName[260];
} CE_FIND_DATA;

static DWORD s_LastError;

static const char *DeviceRoot(void)
{
	return getenv("RAPI_DEVICE");
}

/* UTF-16 to UTF-8 (the basic plane, which device paths use). */
static char *Narrow(const WCHAR *text)
{
	size_t length = 0, i;
	char *result, *out;
	while (text[length] != 0)
	{
		length++;
	}
	result = out = malloc(length * 3 + 1);
	for (i = 0; i < length; i++)
	{
		WCHAR c = text[i];
		if (c < 0x80)
		{
			*out++ = (char)c;
		}
		else if (c < 0x800)
		{
			*out++ = (char)(0xC0 | (c >> 6));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
		else
		{
			*out++ = (char)(0xE0 | (c >> 12));
			*out++ = (char)(0x80 | ((c >> 6) & 0x3F));
			*out++ = (char)(0x80 | (c & 0x3F));
		}
	}
	*out = 0;
	return result;
}

/* UTF-8 to UTF-16 into a buffer of size characters (cut short, always terminated); returns the length. */
static size_t Widen(const char *text, WCHAR *buffer, size_t size)
{
	size_t n = 0;
	const unsigned char *in = (const unsigned char *)text;
	while (*in != 0 && n + 1 < size)
	{
		WCHAR c = *in++;
		if (c >= 0xE0 && in[0] != 0 && in[1] != 0)
		{
			c = (WCHAR)(((c & 0x0F) << 12) | ((in[0] & 0x3F) << 6) | (in[1] & 0x3F));
			in += 2;
		}
		else if (c >= 0xC0 && in[0] != 0)
		{
			c = (WCHAR)(((c & 0x1F) << 6) | (in[0] & 0x3F));
			in++;
		}
		buffer[n++] = c;
	}
	buffer[n] = 0;
	return n;
}

/* The host path of a device path: the folder, then the device path with '/' for '\'. */
static char *HostPath(const WCHAR *devicePath)
{
	char *path, *p, *result;
	if (devicePath == NULL)
	{
		s_LastError = ERROR_INVALID_PARAMETER;
		return NULL;
	}
	path = Narrow(devicePath);
	result = malloc(strlen(DeviceRoot()) + strlen(path) + 2);
	for (p = path; *p != 0; p++)
	{
		if (*p == '\\')
		{
			*p = '/';
		}
	}
	sprintf(result, "%s%s%s", DeviceRoot(), path[0] == '/' ? "" : "/", path);
	free(path);
	return result;
}

static DWORD ErrorOf(int error)
{
	switch (error)
	{
		case ENOENT: return ERROR_FILE_NOT_FOUND;
		case ENOTDIR: return ERROR_PATH_NOT_FOUND;
		case EEXIST: return ERROR_ALREADY_EXISTS;
		default: return ERROR_ACCESS_DENIED;
	}
}

EXPORT HRESULT CeRapiInit(void)
{
	struct stat info;
	if (DeviceRoot() == NULL || stat(DeviceRoot(), &info) != 0 || !S_ISDIR(info.st_mode))
	{
		return E_FAIL;
	}
	return 0;
}

EXPORT HRESULT CeRapiUninit(void)
{
	return 0;
}

EXPORT DWORD CeGetLastError(void)
{
	return s_LastError;
}

EXPORT HRESULT CeRapiFreeBuffer(void *buffer)
{
	free(buffer);
	return 0;
}

/* ---- registry ---- */

/* Finds the value of name in section key of the registry file; copies it into value (size bytes). */
static int ReadRegistryValue(const char *key, const char *name, char *value, size_t size)
{
	char fileName[4096], line[4096];
	int inSection = 0, found = 0;
	FILE *file;
	snprintf(fileName, sizeof fileName, "%s.reg", DeviceRoot());
	file = fopen(fileName, "r");
	if (file == NULL)
	{
		return 0;
	}
	while (!found && fgets(line, sizeof line, file) != NULL)
	{
		char *end = line + strcspn(line, "\r\n"), *equals;
		*end = 0;
		if (line[0] == '[')
		{
			char *close = strchr(line, ']');
			if (close != NULL)
			{
				*close = 0;
			}
			inSection = strcasecmp(line + 1, key) == 0;
			found = inSection && name == NULL;
		}
		else if (inSection && name != NULL && (equals = strchr(line, '=')) != NULL)
		{
			*equals = 0;
			if (strcasecmp(line, name) == 0)
			{
				snprintf(value, size, "%s", equals + 1);
				found = 1;
			}
		}
	}
	fclose(file);
	return found;
}

EXPORT LONG CeRegOpenKeyEx(intptr_t hKey, const WCHAR *subKey, DWORD options, DWORD sam, char **result)
{
	char *sub = Narrow(subKey), *key, unused[1];
	if (hKey != HKEY_LOCAL_MACHINE)
	{
		free(sub);
		return ERROR_INVALID_HANDLE;
	}
	key = malloc(strlen(sub) + 20);
	sprintf(key, "HKEY_LOCAL_MACHINE\\%s", sub);
	free(sub);
	if (!ReadRegistryValue(key, NULL, unused, sizeof unused))
	{
		free(key);
		*result = NULL;
		return ERROR_FILE_NOT_FOUND;
	}
	*result = key;
	return ERROR_SUCCESS;
}

EXPORT LONG CeRegQueryValueEx(const char *hKey, const WCHAR *valueName, DWORD *reserved, DWORD *type, uint8_t *data,
	DWORD *dataSize)
{
	char *name = Narrow(valueName), value[4096];
	WCHAR wide[4096];
	int found = hKey != NULL && ReadRegistryValue(hKey, name, value, sizeof value);
	DWORD size;
	free(name);
	if (!found)
	{
		return ERROR_FILE_NOT_FOUND;
	}
	size = (DWORD)((Widen(value, wide, 4096) + 1) * sizeof(WCHAR));
	if (type != NULL)
	{
		*type = REG_SZ;
	}
	if (data != NULL && *dataSize < size)
	{
		*dataSize = size;
		return ERROR_MORE_DATA;
	}
	if (data != NULL)
	{
		memcpy(data, wide, size);
	}
	*dataSize = size;
	return ERROR_SUCCESS;
}

/* ---- programs on the device ---- */

EXPORT HRESULT CeRapiInvoke(const WCHAR *dll, const WCHAR *function, DWORD inputSize, uint8_t *input, DWORD *outputSize,
	uint8_t **output, void **stream, DWORD reserved)
{
	if (outputSize != NULL)
	{
		*outputSize = 0;
	}
	if (output != NULL)
	{
		*output = NULL;
	}
	return HRESULT_FROM_WIN32(ERROR_MOD_NOT_FOUND);
}

/* ---- files ---- */

/* Lists the entries of a folder matching the last part of the path ("*.*" matches every name). */
EXPORT BOOL CeFindAllFiles(const WCHAR *path, DWORD flags, DWORD *count, CE_FIND_DATA **found)
{
	char *host = HostPath(path), *slash, *pattern;
	DIR *dir;
	struct dirent *entry;
	size_t used = 0, size = 16;
	CE_FIND_DATA *list;
	if (host == NULL)
	{
		return 0;
	}
	list = calloc(size, sizeof(CE_FIND_DATA));
	slash = strrchr(host, '/');
	*slash = 0;
	pattern = strcmp(slash + 1, "*.*") == 0 ? "*" : slash + 1;
	dir = opendir(host);
	if (dir == NULL)
	{
		s_LastError = ErrorOf(errno) == ERROR_FILE_NOT_FOUND ? ERROR_PATH_NOT_FOUND : ErrorOf(errno);
		free(host);
		free(list);
		return 0;
	}
	while ((entry = readdir(dir)) != NULL)
	{
		char full[4096];
		struct stat info;
		if (strcmp(entry->d_name, ".") == 0 || strcmp(entry->d_name, "..") == 0
			|| fnmatch(pattern, entry->d_name, FNM_CASEFOLD) != 0)
		{
			continue;
		}
		snprintf(full, sizeof full, "%s/%s", host, entry->d_name);
		if (stat(full, &info) != 0)
		{
			continue;
		}
		if (used == size)
		{
			size *= 2;
			list = realloc(list, size * sizeof(CE_FIND_DATA));
			memset(list + used, 0, (size - used) * sizeof(CE_FIND_DATA));
		}
		list[used].dwFileAttributes = S_ISDIR(info.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
		list[used].nFileSizeLow = (DWORD)info.st_size;
		list[used].nFileSizeHigh = (DWORD)((uint64_t)info.st_size >> 32);
		Widen(entry->d_name, list[used].cFileName, 260);
		used++;
	}
	closedir(dir);
	free(host);
	*count = (DWORD)used;
	*found = list;
	return 1;
}

EXPORT DWORD CeGetFileAttributes(const WCHAR *path)
{
	char *host = HostPath(path);
	struct stat info;
	int result;
	if (host == NULL)
	{
		return 0xFFFFFFFFu;
	}
	result = stat(host, &info);
	free(host);
	if (result != 0)
	{
		s_LastError = ErrorOf(errno);
		return 0xFFFFFFFFu;
	}
	return S_ISDIR(info.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL;
}

EXPORT BOOL CeCreateDirectory(const WCHAR *path, void *security)
{
	char *host = HostPath(path);
	int result;
	if (host == NULL)
	{
		return 0;
	}
	result = mkdir(host, 0777);
	free(host);
	if (result != 0)
	{
		s_LastError = ErrorOf(errno);
		return 0;
	}
	return 1;
}

EXPORT BOOL CeDeleteFile(const WCHAR *path)
{
	char *host = HostPath(path);
	int result;
	if (host == NULL)
	{
		return 0;
	}
	result = unlink(host);
	free(host);
	if (result != 0)
	{
		s_LastError = ErrorOf(errno);
		return 0;
	}
	return 1;
}

EXPORT void *CeCreateFile(const WCHAR *path, DWORD access, DWORD share, void *security, DWORD creation, DWORD flags,
	void *templateFile)
{
	char *host = HostPath(path);
	FILE *file;
	struct stat info;
	if (host == NULL)
	{
		return INVALID_HANDLE_VALUE;
	}
	if (creation == CREATE_NEW && stat(host, &info) == 0)
	{
		free(host);
		s_LastError = ERROR_FILE_EXISTS;
		return INVALID_HANDLE_VALUE;
	}
	file = fopen(host, (access & GENERIC_READ) && creation == OPEN_EXISTING ? "rb" : "wb");
	free(host);
	if (file == NULL)
	{
		s_LastError = ErrorOf(errno);
		return INVALID_HANDLE_VALUE;
	}
	return file;
}

EXPORT BOOL CeReadFile(void *handle, void *buffer, DWORD size, DWORD *read, void *overlapped)
{
	*read = (DWORD)fread(buffer, 1, size, (FILE *)handle);
	return !ferror((FILE *)handle);
}

EXPORT BOOL CeWriteFile(void *handle, const void *buffer, DWORD size, DWORD *written, void *overlapped)
{
	*written = (DWORD)fwrite(buffer, 1, size, (FILE *)handle);
	return *written == size;
}

EXPORT BOOL CeCloseHandle(void *handle)
{
	return fclose((FILE *)handle) == 0;
}
