/*
 * Stand-in for IPCL(PC).dll, the engine module behind the adapter (a device): the exports the
 * engine-module data part (006) calls to read and write the module; built into IPCL(PC).dll with
 * ipcl.c. The module is an engine image file, EcmImage.txt in the data folder (see ipcl.h), one
 * item a line:
 *   module HEX                 the module id bytes GetModuleId hands out, e.g. "module 5858" (CORE2)
 *   NAME HEX [SIZE]            a parameter by name and its bytes; SIZE is the element size of an
 *                              array (ReadSyncArrayData counts elements by it; default 1)
 *   ntn:N HEX                  a RoadRelay record by NTN (decimal or 0x..), read and written at an offset
 *   on WHAT NAME[=HEX]...      an operation (ExecuteOperation) or a written parameter or record that
 *                              sets the named parameters or records to HEX, or to zero bytes
 *                              without it, e.g. "on resetTripInfo _Trip_Distance"
 * Lines starting with '#' are comments. Writes go back into the file, each parameter in the form
 * it has there (a module keeps one form per parameter): an 8-byte double written to a parameter
 * kept as a 1-, 2- or 4-byte integer (a feature, read as an integer) is kept as that integer.
 * setPassword and validatePassword keep a password of type T (first argument byte) as parameter
 * _Password_T.
 * The module answers on a session opened on a listed adapter whose datalink is up: an ECM
 * session (ClipOpenConnection, CppOpenConnection; "j1708..." metadata needs J1708, the others
 * J1939) or a RoadRelay session (ActivateRoadRelay1939Protocol, ActivateRoadRelay1587Protocol).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#include "ipcl.h"

#define MAX_ENTRIES 4096
#define MAX_RULES 256
#define MAX_REQUESTS 64
#define MAX_VALUE 20 /* bytes per value a multiple read hands back: the callers' buffer allows 20 */

typedef void (*ResponseCallback)(int handle, int code);

typedef struct { char key[128]; uint8_t *value; int length; int elementSize; } Entry;
typedef struct { int handle; int count; int ids[256]; } Request;

static pthread_mutex_t s_Lock = PTHREAD_MUTEX_INITIALIZER;
static Entry s_Entries[MAX_ENTRIES];
static int s_EntryCount;
static char *s_Rules[MAX_RULES];
static int s_RuleCount;
static Request s_Requests[MAX_REQUESTS];
static int s_NextHandle = 1;
static ResponseCallback s_Listener;

static void Clear(void)
{
	for (int i = 0; i < s_EntryCount; i++) free(s_Entries[i].value);
	for (int i = 0; i < s_RuleCount; i++) free(s_Rules[i]);
	s_EntryCount = s_RuleCount = 0;
}

static int HexValue(char c)
{
	if (c >= '0' && c <= '9') return c - '0';
	if (c >= 'a' && c <= 'f') return c - 'a' + 10;
	if (c >= 'A' && c <= 'F') return c - 'A' + 10;
	return -1;
}

/* Reads the image file; 0 when it is there. */
static int Load(void)
{
	char path[1024], line[16384];
	ipcl_data_file("EcmImage.txt", path, sizeof(path));
	Clear();
	FILE *file = fopen(path, "r");
	if (file == NULL)
	{
		ipcl_set_error(2, 2, "No engine module answers: %s is missing", path);
		return -1;
	}
	while (fgets(line, sizeof(line), file) != NULL)
	{
		char *text = line + strspn(line, " \t");
		text[strcspn(text, "\r\n")] = '\0';
		if (*text == '\0' || *text == '#') continue;
		if (strncmp(text, "on ", 3) == 0)
		{
			if (s_RuleCount < MAX_RULES) s_Rules[s_RuleCount++] = strdup(text + 3);
			continue;
		}
		if (s_EntryCount == MAX_ENTRIES) break;
		Entry *entry = &s_Entries[s_EntryCount];
		char hex[16384] = "";
		entry->elementSize = 1;
		if (sscanf(text, "%127s %16383s %d", entry->key, hex, &entry->elementSize) < 1) continue;
		entry->length = (int)strlen(hex) / 2;
		entry->value = calloc((size_t)entry->length + 1, 1);
		for (int i = 0; i < entry->length; i++)
			entry->value[i] = (uint8_t)(HexValue(hex[2 * i]) * 16 + HexValue(hex[2 * i + 1]));
		if (entry->elementSize < 1) entry->elementSize = 1;
		s_EntryCount++;
	}
	fclose(file);
	return 0;
}

static void Save(void)
{
	char path[1024];
	ipcl_data_file("EcmImage.txt", path, sizeof(path));
	FILE *file = fopen(path, "w");
	if (file == NULL) return;
	for (int i = 0; i < s_EntryCount; i++)
	{
		fprintf(file, "%s ", s_Entries[i].key);
		for (int j = 0; j < s_Entries[i].length; j++) fprintf(file, "%02X", s_Entries[i].value[j]);
		if (s_Entries[i].elementSize > 1) fprintf(file, " %d", s_Entries[i].elementSize);
		fprintf(file, "\n");
	}
	for (int i = 0; i < s_RuleCount; i++) fprintf(file, "on %s\n", s_Rules[i]);
	fclose(file);
}

static int Find(const char *key)
{
	for (int i = 0; i < s_EntryCount; i++)
		if (strcmp(s_Entries[i].key, key) == 0) return i;
	return -1;
}

static const char *NtnKey(int16_t ntn)
{
	static char key[32];
	snprintf(key, sizeof(key), "ntn:%d", (int)(uint16_t)ntn);
	return key;
}

/* Puts bytes into an entry at an offset, adding the entry or growing it as needed. */
static void Put(const char *key, int offset, const uint8_t *data, int length)
{
	int index = Find(key);
	if (index < 0)
	{
		if (s_EntryCount == MAX_ENTRIES) return;
		index = s_EntryCount++;
		memset(&s_Entries[index], 0, sizeof(Entry));
		snprintf(s_Entries[index].key, sizeof(s_Entries[index].key), "%s", key);
		s_Entries[index].elementSize = 1;
	}
	Entry *entry = &s_Entries[index];
	if (offset + length > entry->length)
	{
		entry->value = realloc(entry->value, (size_t)(offset + length) + 1);
		memset(entry->value + entry->length, 0, (size_t)(offset + length - entry->length));
		entry->length = offset + length;
	}
	memcpy(entry->value + offset, data, (size_t)length);
}

/* Applies the "on WHAT" lines: each parameter or record they name is set to its bytes, or zeroed. */
static void Apply(const char *what)
{
	for (int i = 0; i < s_RuleCount; i++)
	{
		char rule[4096];
		snprintf(rule, sizeof(rule), "%s", s_Rules[i]);
		char *save = NULL;
		char *word = strtok_r(rule, " \t", &save);
		if (word == NULL || strcmp(word, what) != 0) continue;
		while ((word = strtok_r(NULL, " \t", &save)) != NULL)
		{
			char *hex = strchr(word, '=');
			if (hex != NULL) *hex++ = '\0';
			int index = Find(word);
			if (index < 0) continue;
			if (hex == NULL)
			{
				memset(s_Entries[index].value, 0, (size_t)s_Entries[index].length);
				continue;
			}
			s_Entries[index].length = 0;
			for (int i = 0; hex[2 * i] != '\0' && hex[2 * i + 1] != '\0'; i++)
			{
				uint8_t byte = (uint8_t)(HexValue(hex[2 * i]) * 16 + HexValue(hex[2 * i + 1]));
				Put(word, i, &byte, 1);
			}
		}
	}
}

static void *Notify(void *argument)
{
	usleep(200000); /* the module answers a moment after the request, once the caller waits for it */
	ResponseCallback listener = s_Listener;
	if (listener != NULL) listener((int)(intptr_t)argument, 1);
	return NULL;
}

IPCL_EXPORT void SetInstructionListener(ResponseCallback callback)
{
	s_Listener = callback;
}

IPCL_EXPORT uint8_t GetModuleId(uint8_t *moduleIdBuffer, const char *devicePrefix, int32_t deviceId)
{
	uint8_t result = 0xFF;
	pthread_mutex_lock(&s_Lock);
	int index = Load() == 0 ? Find("module") : -1;
	if (index >= 0)
	{
		memset(moduleIdBuffer, 0, 8);
		memcpy(moduleIdBuffer, s_Entries[index].value, (size_t)(s_Entries[index].length < 8 ? s_Entries[index].length : 8));
		result = 0;
	}
	else if (s_EntryCount > 0 || s_RuleCount > 0)
	{
		ipcl_set_error(2, 3, "The engine module gives no module id");
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

/* Copies a named parameter into value; the byte count, or -1. */
static int ReadNamed(const char *name, uint8_t *value, int bufferSize, int *elementCount)
{
	int result = -1;
	pthread_mutex_lock(&s_Lock);
	if (Load() == 0)
	{
		int index = Find(name);
		if (index < 0)
		{
			ipcl_set_error(2, 4, "Not found: '%s'", name);
		}
		else
		{
			Entry *entry = &s_Entries[index];
			result = entry->length < bufferSize ? entry->length : bufferSize;
			memcpy(value, entry->value, (size_t)result);
			if (elementCount != NULL) *elementCount = result / entry->elementSize;
		}
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

IPCL_EXPORT int32_t ReadSyncData(uint8_t clientId, const char *name, uint8_t *value, int32_t bufferSize, int32_t timeoutMsec)
{
	return ReadNamed(name, value, bufferSize, NULL);
}

IPCL_EXPORT int32_t ReadSyncArrayData(uint8_t clientId, const char *name, uint8_t *value, int32_t *elementCount, int32_t bufferSize)
{
	return ReadNamed(name, value, bufferSize, elementCount);
}

/* Starts an asynchronous read of several parameters: each gets an id, and the listener is told
 * the request handle once the values are there (GetDataEx). -1 names the first unknown one. */
IPCL_EXPORT int32_t ReadMultipleData(uint8_t clientId, const char **names, int32_t count, int32_t *ids, int32_t timeoutMsec)
{
	int32_t handle = -1;
	pthread_mutex_lock(&s_Lock);
	if (Load() == 0)
	{
		Request request = { 0 };
		request.count = count < 256 ? count : 256;
		for (int i = 0; i < request.count; i++)
		{
			int index = Find(names[i]);
			if (index < 0)
			{
				ipcl_set_error(2, 4, "Not found: '%s'", names[i]);
				request.count = -1;
				break;
			}
			ids[i] = request.ids[i] = index + 1;
		}
		if (request.count >= 0)
		{
			handle = request.handle = s_NextHandle++;
			s_Requests[handle % MAX_REQUESTS] = request;
			pthread_t thread;
			if (pthread_create(&thread, NULL, Notify, (void *)(intptr_t)handle) == 0) pthread_detach(thread);
		}
	}
	pthread_mutex_unlock(&s_Lock);
	return handle;
}

IPCL_EXPORT int8_t GetDataEx(int32_t requestId, uint8_t clientId, int16_t *parameterCount, int32_t *ids, int16_t *lengths, uint8_t *data)
{
	int8_t result = -1;
	pthread_mutex_lock(&s_Lock);
	Request *request = &s_Requests[requestId % MAX_REQUESTS];
	if (request->handle != requestId || Load() != 0)
	{
		ipcl_set_error(2, 5, "No answer for request %d", requestId);
	}
	else
	{
		int position = 0;
		for (int i = 0; i < request->count; i++)
		{
			Entry *entry = &s_Entries[request->ids[i] - 1];
			int length = entry->length < MAX_VALUE ? entry->length : MAX_VALUE;
			ids[i] = request->ids[i];
			lengths[i] = (int16_t)length;
			memcpy(data + position, entry->value, (size_t)length);
			position += length;
		}
		*parameterCount = (int16_t)request->count;
		request->handle = 0;
		result = 0;
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

IPCL_EXPORT int8_t GetData(uint32_t requestId, uint8_t *data, uint16_t *length)
{
	int8_t result = -1;
	pthread_mutex_lock(&s_Lock);
	Request *request = &s_Requests[requestId % MAX_REQUESTS];
	if (request->handle == (int)requestId && request->count > 0 && Load() == 0)
	{
		Entry *entry = &s_Entries[request->ids[0] - 1];
		*length = (uint16_t)(entry->length < *length ? entry->length : *length);
		memcpy(data, entry->value, *length);
		request->handle = 0;
		result = 0;
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

/* A whole-numbered double written to a parameter kept as a 1-, 2- or 4-byte integer: stores it in
 * that form (little-endian, as the reads decode it); 0 when the value is kept as written. */
static int KeptAsInteger(Entry *entry, const uint8_t *value, int length)
{
	double number;
	if (length != 8 || (entry->length != 1 && entry->length != 2 && entry->length != 4)) return 0;
	memcpy(&number, value, sizeof(number));
	if (!(number >= -2147483648.0 && number <= 4294967295.0) || number != (double)(int64_t)number) return 0;
	int64_t integer = (int64_t)number;
	for (int i = 0; i < entry->length; i++) entry->value[i] = (uint8_t)(integer >> (8 * i));
	Apply(entry->key);
	return 1;
}

IPCL_EXPORT int8_t WriteMultipleData(uint8_t clientId, const char **names, int32_t count, const uint8_t *values, const int16_t *lengths)
{
	int8_t result = -1;
	pthread_mutex_lock(&s_Lock);
	if (Load() == 0)
	{
		result = 0;
		for (int i = 0; i < count && result == 0; i++)
			if (Find(names[i]) < 0) { ipcl_set_error(2, 4, "Not found: '%s'", names[i]); result = -1; }
		for (int i = 0, position = 0; i < count && result == 0; position += lengths[i++])
		{
			int index = Find(names[i]);
			if (KeptAsInteger(&s_Entries[index], values + position, lengths[i])) continue;
			free(s_Entries[index].value);
			s_Entries[index].value = calloc((size_t)lengths[i] + 1, 1);
			s_Entries[index].length = lengths[i];
			memcpy(s_Entries[index].value, values + position, (size_t)lengths[i]);
			Apply(names[i]);
		}
		if (result == 0) Save();
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

IPCL_EXPORT int8_t WriteData(uint8_t clientId, const char *name, const uint8_t *value, int16_t length)
{
	return WriteMultipleData(clientId, &name, 1, value, &length);
}

IPCL_EXPORT int8_t ExecuteOperation(uint8_t clientId, const char *operation, const uint8_t *arguments, int32_t length)
{
	int8_t result = -1;
	pthread_mutex_lock(&s_Lock);
	if (Load() == 0)
	{
		char key[32];
		result = 0;
		if (length > 0) snprintf(key, sizeof(key), "_Password_%d", arguments[0]);
		if (strcmp(operation, "validatePassword") == 0 && length > 0)
		{
			int index = Find(key);
			result = index >= 0 && s_Entries[index].length == length - 1
				&& memcmp(s_Entries[index].value, arguments + 1, (size_t)(length - 1)) == 0 ? 1 : 0;
		}
		else if (strcmp(operation, "setPassword") == 0 && length > 0)
		{
			int index = Find(key);
			if (index >= 0) s_Entries[index].length = 0;
			Put(key, 0, arguments + 1, length - 1);
		}
		Apply(operation);
		Save();
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

/* A RoadRelay record part: 0 when the record is there, else -1. */
static int8_t ReadRecord(int16_t ntn, int16_t offset, int16_t length, uint8_t *buffer)
{
	int8_t result = -1;
	pthread_mutex_lock(&s_Lock);
	if (Load() == 0)
	{
		int index = Find(NtnKey(ntn));
		if (index < 0)
		{
			ipcl_set_error(2, 6, "RoadRelay record %d not found", (int)(uint16_t)ntn);
		}
		else
		{
			Entry *entry = &s_Entries[index];
			memset(buffer, 0, (size_t)length);
			if (offset < entry->length)
				memcpy(buffer, entry->value + offset, (size_t)(entry->length - offset < length ? entry->length - offset : length));
			result = 0;
		}
	}
	pthread_mutex_unlock(&s_Lock);
	return result;
}

static int32_t WriteRecord(int16_t ntn, int offset, int16_t length, const uint8_t *data)
{
	pthread_mutex_lock(&s_Lock);
	int loaded = Load() == 0;
	if (loaded)
	{
		Put(NtnKey(ntn), offset, data, length);
		Apply(NtnKey(ntn));
		Save();
	}
	pthread_mutex_unlock(&s_Lock);
	return loaded;
}

IPCL_EXPORT int8_t ReadRoadRelay1939Data(uint8_t clientId, int16_t ntn, int16_t offset, int16_t length, uint8_t *buffer)
{
	return ReadRecord(ntn, offset, length, buffer);
}

IPCL_EXPORT int8_t ReadRoadRelay1587Data(uint8_t clientId, int16_t ntn, int16_t offset, int16_t length, uint8_t *buffer)
{
	return ReadRecord(ntn, offset, length, buffer);
}

IPCL_EXPORT int32_t WriteRoadRelay1939Data(uint8_t clientId, int16_t ntn, int16_t offset, int16_t length, const uint8_t *data)
{
	return WriteRecord(ntn, offset, length, data);
}

IPCL_EXPORT int32_t WriteRoadRelay1587Data(uint8_t clientId, int16_t ntn, uint16_t offset, int16_t length, const uint8_t *data)
{
	return WriteRecord(ntn, offset, length, data);
}

#define PROTOCOL_ECM 100
#define PROTOCOL_ROADRELAY_1939 101
#define PROTOCOL_ROADRELAY_1587 102

/* Opens a session on the adapter when the datalink it needs is up; the client id, or -1. */
static int8_t OpenSession(int16_t device, const char *prefix, int j1708, int16_t protocol)
{
	IpclAdapter adapter;
	if (!ipcl_find_adapter((uint16_t)device, prefix, &adapter))
		return -1;
	if (!(j1708 ? adapter.J1708Up : adapter.J1939Up))
	{
		ipcl_set_error(1, 7, "The %s datalink of %s is down", j1708 ? "J1708" : "J1939", prefix);
		return -1;
	}
	return (int8_t)ipcl_open_client(&adapter, protocol);
}

static int8_t CloseSession(int8_t client)
{
	if (client < 0 || client >= IPCL_MAX_CLIENTS || !ipcl_clients[(int)client].Open)
	{
		ipcl_set_error(1, 129, "Client %d is not open", client);
		return -1;
	}
	ipcl_clients[(int)client].Open = 0;
	return 0;
}

/* The protocol of the RoadRelay session open, or 0. */
static int16_t RoadRelaySession(void)
{
	for (int i = 0; i < IPCL_MAX_CLIENTS; i++)
		if (ipcl_clients[i].Open && ipcl_clients[i].Protocol >= PROTOCOL_ROADRELAY_1939)
			return ipcl_clients[i].Protocol;
	return 0;
}

IPCL_EXPORT int8_t ClipOpenConnection(uint8_t loader, int16_t deviceId, uint8_t encryptionLevel, const char *prefix, const char *configurationUrl, const char *applicationPath, const uint8_t *toolContext, int32_t toolContextLength)
{
	return OpenSession(deviceId, prefix, 0, PROTOCOL_ECM);
}

IPCL_EXPORT int8_t CppOpenConnection(uint8_t loader, int16_t deviceId, uint8_t encryptionLevel, const char *prefix, const char *metadata, const uint8_t *toolContext)
{
	return OpenSession(deviceId, prefix, strncmp(metadata, "j1708", 5) == 0, PROTOCOL_ECM);
}

IPCL_EXPORT int8_t CloseConnection(int8_t client)
{
	return CloseSession(client);
}

IPCL_EXPORT int8_t ActivateRoadRelay1939Protocol(uint8_t device, const char *prefix)
{
	return OpenSession(device, prefix, 0, PROTOCOL_ROADRELAY_1939);
}

IPCL_EXPORT int8_t ActivateRoadRelay1587Protocol(uint8_t device, const char *prefix)
{
	return OpenSession(device, prefix, 1, PROTOCOL_ROADRELAY_1587);
}

IPCL_EXPORT int8_t DeActivateRoadRelay1939Protocol(int8_t client)
{
	return CloseSession(client);
}

IPCL_EXPORT int8_t DeActivateRoadRelayJ1578Protocol(int8_t client)
{
	return CloseSession(client);
}

IPCL_EXPORT int32_t IsRoadrelayConnected(void)
{
	return RoadRelaySession() != 0;
}

IPCL_EXPORT int32_t IsRoadrelayJ1578Connected(void)
{
	return RoadRelaySession() == PROTOCOL_ROADRELAY_1587;
}
