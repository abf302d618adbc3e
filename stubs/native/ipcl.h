/*
 * Stand-in for IPCL(PC).dll, the vehicle-network adapter library (a device): declarations shared
 * by the stand-in's source files (stubs/native/ipcl*.c, all built into IPCL(PC).dll).
 * The adapters are listed in the file Adapters.txt in the data folder, one a line:
 *   channel id|driver name|device name|description|driver prefix[|datalinks up]
 * where "datalinks up" names J1939 and/or J1708 (both when the field is left out; "none" for none).
 */
#ifndef IPCL_H
#define IPCL_H

#include <stddef.h>
#include <stdint.h>

#define IPCL_EXPORT __attribute__((visibility("default")))
#define IPCL_MAX_CLIENTS 128

/* GetLastErrorInformation's record. */
typedef struct
{
	int16_t ErrorType;
	int16_t ErrorCode;
	char Description[2560];
} IpclErrorInformation;

/* RetrieveInstalledDevices's record: 786 bytes, as 001 reads it. */
#pragma pack(push, 1)
typedef struct
{
	uint16_t ChannelId;
	char DriverName[256];
	char DeviceName[256];
	char DeviceDescription[256];
	char DriverPrefix[16];
} IpclDeviceInformation;
#pragma pack(pop)

typedef struct
{
	IpclDeviceInformation Device;
	int J1939Up;
	int J1708Up;
} IpclAdapter;

/* An open session: the adapter it runs on and the protocol it was opened with. */
typedef struct
{
	int Open;
	IpclAdapter Adapter;
	int16_t Protocol;
} IpclClient;

extern IpclClient ipcl_clients[IPCL_MAX_CLIENTS];

/* Keeps the last error for GetLastErrorInformation. */
void ipcl_set_error(int16_t type, int16_t code, const char *format, ...);

/* The path of a file in the data folder: environment variable POWERSPEC_DATA (the start sets it),
   else the current folder. */
void ipcl_data_file(const char *name, char *path, size_t size);

/* Reads the adapter list; returns the count (and a malloc'd array to free) or -1 with the last
   error set. */
int ipcl_load_adapters(IpclAdapter **adapters);

/* Finds the listed adapter on this channel with this driver prefix; 0 when none (error set). */
int ipcl_find_adapter(uint16_t channel, const char *prefix, IpclAdapter *adapter);

/* Takes a free client id for the adapter, or returns -1 (error set). */
int ipcl_open_client(const IpclAdapter *adapter, int16_t protocol);

void ipcl_lock(void);
void ipcl_unlock(void);

#endif
