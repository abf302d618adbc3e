/*
 * Stand-in for IPCL(PC).dll, the vehicle-network adapter library (a device): lists the adapters
 * written in Adapters.txt in the data folder (see ipcl.h), opens and closes RP1210 sessions on
 * them, reports their datalinks in the hardware status and keeps its last error.
 */
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#include "ipcl.h"

#define ERR_INVALID_CLIENT_ID 129
#define ERR_CLIENT_AREA_FULL 131
#define ERR_INVALID_DEVICE 134

IpclClient ipcl_clients[IPCL_MAX_CLIENTS];
static IpclErrorInformation s_LastError;
static pthread_mutex_t s_Mutex = PTHREAD_MUTEX_INITIALIZER;

void ipcl_lock(void) { pthread_mutex_lock(&s_Mutex); }
void ipcl_unlock(void) { pthread_mutex_unlock(&s_Mutex); }

void ipcl_set_error(int16_t type, int16_t code, const char *format, ...)
{
	va_list args;
	va_start(args, format);
	s_LastError.ErrorType = type;
	s_LastError.ErrorCode = code;
	vsnprintf(s_LastError.Description, sizeof s_LastError.Description, format, args);
	va_end(args);
}

void ipcl_data_file(const char *name, char *path, size_t size)
{
	const char *folder = getenv("POWERSPEC_DATA");
	snprintf(path, size, "%s/%s", folder && *folder ? folder : ".", name);
}

static char *trim(char *text)
{
	char *end;
	while (*text == ' ' || *text == '\t')
		text++;
	end = text + strlen(text);
	while (end > text && strchr(" \t\r\n", end[-1]))
		*--end = '\0';
	return text;
}

static void copy_field(char *target, size_t size, const char *text)
{
	strncpy(target, text, size - 1);
	target[size - 1] = '\0';
}

int ipcl_load_adapters(IpclAdapter **adapters)
{
	char path[4096], line[2048];
	int count = 0;
	FILE *file;

	*adapters = NULL;
	ipcl_data_file("Adapters.txt", path, sizeof path);
	if ((file = fopen(path, "r")) == NULL)
	{
		ipcl_set_error(1, ERR_INVALID_DEVICE, "No adapter drivers are installed (%s not found)", path);
		return -1;
	}
	while (fgets(line, sizeof line, file) != NULL)
	{
		char *fields[6] = { 0 }, *next = trim(line);
		int n = 0;
		IpclAdapter *adapter;

		if (*next == '\0' || *next == '#')
			continue;
		while (n < 6 && next != NULL)
		{
			char *bar = strchr(next, '|');
			if (bar != NULL)
				*bar = '\0';
			fields[n++] = trim(next);
			next = bar != NULL ? bar + 1 : NULL;
		}
		if (n < 5 || count == 127)
			continue;
		*adapters = realloc(*adapters, (count + 1) * sizeof(IpclAdapter));
		adapter = &(*adapters)[count++];
		memset(adapter, 0, sizeof *adapter);
		adapter->Device.ChannelId = (uint16_t)atoi(fields[0]);
		copy_field(adapter->Device.DriverName, sizeof adapter->Device.DriverName, fields[1]);
		copy_field(adapter->Device.DeviceName, sizeof adapter->Device.DeviceName, fields[2]);
		copy_field(adapter->Device.DeviceDescription, sizeof adapter->Device.DeviceDescription, fields[3]);
		copy_field(adapter->Device.DriverPrefix, sizeof adapter->Device.DriverPrefix, fields[4]);
		adapter->J1939Up = n < 6 || strstr(fields[5], "J1939") != NULL;
		adapter->J1708Up = n < 6 || strstr(fields[5], "J1708") != NULL;
	}
	fclose(file);
	return count;
}

int ipcl_find_adapter(uint16_t channel, const char *prefix, IpclAdapter *adapter)
{
	IpclAdapter *adapters;
	int count = ipcl_load_adapters(&adapters), i, found = 0;

	for (i = 0; i < count && !found; i++)
	{
		if (adapters[i].Device.ChannelId == channel && strcmp(adapters[i].Device.DriverPrefix, prefix ? prefix : "") == 0)
		{
			*adapter = adapters[i];
			found = 1;
		}
	}
	free(adapters);
	if (!found && count >= 0)
		ipcl_set_error(1, ERR_INVALID_DEVICE, "No adapter %s on channel %d", prefix ? prefix : "", channel);
	return found;
}

int ipcl_open_client(const IpclAdapter *adapter, int16_t protocol)
{
	int client = -1, i;

	ipcl_lock();
	for (i = 0; i < IPCL_MAX_CLIENTS && client < 0; i++)
	{
		if (!ipcl_clients[i].Open)
		{
			ipcl_clients[i].Open = 1;
			ipcl_clients[i].Adapter = *adapter;
			ipcl_clients[i].Protocol = protocol;
			client = i;
		}
	}
	ipcl_unlock();
	if (client < 0)
		ipcl_set_error(1, ERR_CLIENT_AREA_FULL, "All %d clients are in use", IPCL_MAX_CLIENTS);
	return client;
}

/* The installed adapters as one block of 786-byte records; the caller frees it. */
IPCL_EXPORT int8_t RetrieveInstalledDevices(IpclDeviceInformation **devices)
{
	IpclAdapter *adapters;
	int count = ipcl_load_adapters(&adapters), i;

	*devices = NULL;
	if (count < 0)
		return -1;
	*devices = malloc(count > 0 ? count * sizeof(IpclDeviceInformation) : 1);
	for (i = 0; i < count; i++)
		(*devices)[i] = adapters[i].Device;
	free(adapters);
	return (int8_t)count;
}

IPCL_EXPORT int8_t RP1210OpenConnection(int16_t device, const char *prefix, int16_t protocol, int32_t txBufferSize, int32_t rxBufferSize, int16_t packetize)
{
	IpclAdapter adapter;

	(void)txBufferSize, (void)rxBufferSize, (void)packetize;
	if (!ipcl_find_adapter((uint16_t)device, prefix, &adapter))
		return -1;
	return (int8_t)ipcl_open_client(&adapter, protocol);
}

IPCL_EXPORT int8_t RP1210CloseConnection(int16_t client)
{
	if (client < 0 || client >= IPCL_MAX_CLIENTS || !ipcl_clients[client].Open)
	{
		ipcl_set_error(1, ERR_INVALID_CLIENT_ID, "Client %d is not open", client);
		return -1;
	}
	ipcl_clients[client].Open = 0;
	return 0;
}

/* Byte 0 bit 0: the adapter is connected; bytes 2 (J1939) and 4 (J1708) bit 1: the datalink is up. */
IPCL_EXPORT uint8_t RP1210GetHardwareStatus(int16_t client, uint8_t *info, int16_t size, int16_t block)
{
	IpclAdapter adapter;
	(void)block;
	memset(info, 0, size > 0 ? size : 0);
	if (client < 0 || client >= IPCL_MAX_CLIENTS || !ipcl_clients[client].Open)
	{
		ipcl_set_error(1, ERR_INVALID_CLIENT_ID, "Client %d is not open", client);
		return ERR_INVALID_CLIENT_ID;
	}
	/* The list is read again, so a datalink taken down in the file reads as down. */
	if (!ipcl_find_adapter(ipcl_clients[client].Adapter.Device.ChannelId, ipcl_clients[client].Adapter.Device.DriverPrefix, &adapter))
		return ERR_INVALID_DEVICE;
	if (size > 0)
		info[0] = 1;
	if (size > 2 && adapter.J1939Up)
		info[2] = 2;
	if (size > 4 && adapter.J1708Up)
		info[4] = 2;
	return 0;
}

/* The stand-in's own versions: library 1.0, RP1210 API 3.0 (each part fits the caller's 4 characters). */
IPCL_EXPORT void RP1210ReadVersion(char *dllMajor, char *dllMinor, char *apiMajor, char *apiMinor)
{
	strcpy(dllMajor, "1");
	strcpy(dllMinor, "0");
	strcpy(apiMajor, "3");
	strcpy(apiMinor, "0");
}

IPCL_EXPORT void GetLastErrorInformation(IpclErrorInformation *error)
{
	*error = s_LastError;
}

IPCL_EXPORT void ShutDownIpcl(void)
{
	memset(ipcl_clients, 0, sizeof ipcl_clients);
}
