/*
 * Stand-in for Windows' setupapi.dll and cfgmgr32.dll, so that the library's own code runs on
 * Linux. It is not the Windows device host: it reads a device tree from the text file that the
 * SETUPDI_DEVICES environment variable names (format in README.md; no variable or no file means
 * no devices) and answers only the calls that DLLImports makes, with Windows' meanings and error
 * codes; the last error goes to errno, where .NET reads it on Linux. The build compiles it twice,
 * as libsetupapi.dll.so and libcfgmgr32.dll.so; both read the same file, so DevInst numbers agree:
 * the device on the file's n-th device line is DevInst n.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <iconv.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int BOOL;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { uint32_t cbSize; GUID ClassGuid; uint32_t DevInst; uintptr_t Reserved; } SP_DEVINFO_DATA;
typedef struct { uint32_t cbSize; GUID InterfaceClassGuid; uint32_t Flags; uintptr_t Reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { uint32_t cbSize; uint16_t DevicePath[1]; } SP_DEVICE_INTERFACE_DETAIL_DATA_W;

enum { ERROR_INVALID_DATA = 13, ERROR_INSUFFICIENT_BUFFER = 122, ERROR_NO_MORE_ITEMS = 259, ERROR_INVALID_USER_BUFFER = 1784 };
enum { CR_SUCCESS = 0, CR_INVALID_DEVNODE = 0x05, CR_NO_SUCH_DEVNODE = 0x0D, CR_BUFFER_SMALL = 0x1A };
enum { DIGCF_ALLCLASSES = 0x04, DIGCF_DEVICEINTERFACE = 0x10 };
enum { REG_SZ = 1, REG_DWORD = 4, REG_MULTI_SZ = 7 };
enum { SPINT_ACTIVE = 1 };

/* A registry property, its data laid out as SetupDiGetDeviceRegistryProperty returns it. */
typedef struct { uint32_t code, type, size; uint8_t *data; } Property;
typedef struct
{
    char *id, *parent_id;
    uint32_t parent;                /* DevInst of the parent, 0 for a root */
    GUID class_guid;
    GUID *interfaces;
    int interface_count;
    Property *properties;
    int property_count;
} Device;
/* A device information set: the DevInst numbers of its devices. */
typedef struct { uint32_t *devinsts; uint32_t count; } DeviceSet;

static Device *devices;
static uint32_t device_count;

static BOOL fail(int error)
{
    errno = error;
    return 0;
}

static Device *device(uint32_t devinst)
{
    return devinst >= 1 && devinst <= device_count ? &devices[devinst - 1] : NULL;
}

static void parse_guid(const char *text, GUID *guid)
{
    unsigned int b[8] = { 0 };
    memset(guid, 0, sizeof *guid);
    sscanf(text, " {%8x-%4hx-%4hx-%2x%2x-%2x%2x%2x%2x%2x%2x}", &guid->Data1, &guid->Data2, &guid->Data3,
           &b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]);
    for (int i = 0; i < 8; i++)
        guid->Data4[i] = (uint8_t)b[i];
}

static int has_interface(const Device *d, const GUID *guid)
{
    for (int i = 0; i < d->interface_count; i++)
        if (memcmp(&d->interfaces[i], guid, sizeof *guid) == 0)
            return 1;
    return 0;
}

/* Appends text as UTF-16 with its terminating NUL to the buffer *data of *size bytes. */
static void append_utf16(uint8_t **data, uint32_t *size, const char *text)
{
    size_t in = strlen(text), room = 2 * in + 2;
    *data = realloc(*data, *size + room);
    char *src = (char *)text, *dst = (char *)*data + *size;
    iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
    iconv(cd, &src, &in, &dst, &room);
    iconv_close(cd);
    dst[0] = dst[1] = 0;
    *size = (uint32_t)(dst + 2 - (char *)*data);
}

/* Reads one property, CODE=TYPE:VALUE, where TYPE is SZ, MULTI_SZ (items split by ';') or DWORD. */
static void parse_property(Device *d, char *text)
{
    int code;
    char type[16];
    int value_at = 0;
    if (sscanf(text, "%i=%15[A-Z_]:%n", &code, type, &value_at) < 2 || value_at == 0)
        return;
    d->properties = realloc(d->properties, (d->property_count + 1) * sizeof *d->properties);
    Property *p = &d->properties[d->property_count++];
    char *value = text + value_at;
    *p = (Property){ .code = (uint32_t)code, .type = REG_SZ };
    if (strcmp(type, "DWORD") == 0)
    {
        uint32_t number = (uint32_t)strtoul(value, NULL, 0);
        p->type = REG_DWORD;
        p->size = sizeof number;
        p->data = malloc(sizeof number);
        memcpy(p->data, &number, sizeof number);
    }
    else if (strcmp(type, "MULTI_SZ") == 0)
    {
        p->type = REG_MULTI_SZ;
        for (char *item; (item = strsep(&value, ";")) != NULL;)
            append_utf16(&p->data, &p->size, item);
        append_utf16(&p->data, &p->size, "");
    }
    else
    {
        append_utf16(&p->data, &p->size, value);
    }
}

/* Device lines: INSTANCE-ID|PARENT-ID|CLASS-GUID|INTERFACE-GUIDS|PROPERTY|PROPERTY|...
   Blank lines and lines starting with '#' are skipped. */
__attribute__((constructor)) static void load_devices(void)
{
    const char *path = getenv("SETUPDI_DEVICES");
    FILE *file = path ? fopen(path, "r") : NULL;
    if (file == NULL)
        return;
    char *line = NULL;
    size_t capacity = 0;
    while (getline(&line, &capacity, file) > 0)
    {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == 0 || line[0] == '#')
            continue;
        devices = realloc(devices, (device_count + 1) * sizeof *devices);
        Device *d = &devices[device_count++];
        memset(d, 0, sizeof *d);
        char *rest = line, *field;
        d->id = strdup(strsep(&rest, "|"));
        d->parent_id = strdup((field = strsep(&rest, "|")) ? field : "");
        parse_guid((field = strsep(&rest, "|")) ? field : "", &d->class_guid);
        char *interfaces = strsep(&rest, "|");
        for (char *guid; interfaces && (guid = strsep(&interfaces, ",")) && *guid;)
        {
            d->interfaces = realloc(d->interfaces, (d->interface_count + 1) * sizeof *d->interfaces);
            parse_guid(guid, &d->interfaces[d->interface_count++]);
        }
        while ((field = strsep(&rest, "|")) != NULL)
            parse_property(d, field);
    }
    free(line);
    fclose(file);
    for (uint32_t i = 0; i < device_count; i++)
        for (uint32_t j = 0; j < device_count; j++)
            if (devices[i].parent_id[0] && strcasecmp(devices[i].parent_id, devices[j].id) == 0)
                devices[i].parent = j + 1;
}

static void fill_device_info(SP_DEVINFO_DATA *info, uint32_t devinst)
{
    info->ClassGuid = device(devinst)->class_guid;
    info->DevInst = devinst;
    info->Reserved = 0;
}

/* ---- setupapi.dll ---- */

DeviceSet *SetupDiGetClassDevs(const GUID *class_guid, const uint16_t *enumerator, void *parent, uint32_t flags)
{
    DeviceSet *set = calloc(1, sizeof *set);
    set->devinsts = calloc(device_count + 1, sizeof *set->devinsts);
    for (uint32_t i = 0; i < device_count; i++)
    {
        const Device *d = &devices[i];
        int take = (flags & DIGCF_ALLCLASSES) ? 1
                 : (flags & DIGCF_DEVICEINTERFACE) ? (class_guid ? has_interface(d, class_guid) : d->interface_count > 0)
                 : class_guid && memcmp(&d->class_guid, class_guid, sizeof *class_guid) == 0;
        if (take)
            set->devinsts[set->count++] = i + 1;
    }
    return set;
}

BOOL SetupDiDestroyDeviceInfoList(DeviceSet *set)
{
    free(set->devinsts);
    free(set);
    return 1;
}

BOOL SetupDiEnumDeviceInfo(DeviceSet *set, uint32_t index, SP_DEVINFO_DATA *info)
{
    if (info->cbSize != sizeof *info)
        return fail(ERROR_INVALID_USER_BUFFER);
    if (index >= set->count)
        return fail(ERROR_NO_MORE_ITEMS);
    fill_device_info(info, set->devinsts[index]);
    return 1;
}

BOOL SetupDiEnumDeviceInterfaces(DeviceSet *set, SP_DEVINFO_DATA *info, const GUID *interface_guid, uint32_t index,
                                 SP_DEVICE_INTERFACE_DATA *data)
{
    if (data->cbSize != sizeof *data)
        return fail(ERROR_INVALID_USER_BUFFER);
    for (uint32_t i = 0; i < set->count; i++)
    {
        if (has_interface(device(set->devinsts[i]), interface_guid) && index-- == 0)
        {
            data->InterfaceClassGuid = *interface_guid;
            data->Flags = SPINT_ACTIVE;
            data->Reserved = set->devinsts[i];
            return 1;
        }
    }
    return fail(ERROR_NO_MORE_ITEMS);
}

BOOL SetupDiGetDeviceInterfaceDetail(DeviceSet *set, SP_DEVICE_INTERFACE_DATA *data, SP_DEVICE_INTERFACE_DETAIL_DATA_W *detail,
                                     uint32_t size, uint32_t *required, SP_DEVINFO_DATA *info)
{
    if (data->cbSize != sizeof *data || detail->cbSize != sizeof *detail || info->cbSize != sizeof *info)
        return fail(ERROR_INVALID_USER_BUFFER);
    const Device *d = device((uint32_t)data->Reserved);
    const GUID *g = &data->InterfaceClassGuid;
    char *path = malloc(strlen(d->id) + 48);
    int n = sprintf(path, "\\\\?\\");
    for (const char *c = d->id; *c; c++)
        path[n++] = *c == '\\' ? '#' : *c;
    sprintf(path + n, "#{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}", g->Data1, g->Data2, g->Data3,
            g->Data4[0], g->Data4[1], g->Data4[2], g->Data4[3], g->Data4[4], g->Data4[5], g->Data4[6], g->Data4[7]);
    uint8_t *text = NULL;
    uint32_t length = 0;
    append_utf16(&text, &length, path);
    free(path);
    *required = offsetof(SP_DEVICE_INTERFACE_DETAIL_DATA_W, DevicePath) + length;
    BOOL fits = size >= *required;
    if (fits)
    {
        memcpy(detail->DevicePath, text, length);
        fill_device_info(info, (uint32_t)data->Reserved);
    }
    free(text);
    return fits ? 1 : fail(ERROR_INSUFFICIENT_BUFFER);
}

BOOL SetupDiGetDeviceRegistryProperty(DeviceSet *set, SP_DEVINFO_DATA *info, uint32_t code, uint32_t *type,
                                      uint8_t *buffer, uint32_t size, uint32_t *required)
{
    if (info->cbSize != sizeof *info)
        return fail(ERROR_INVALID_USER_BUFFER);
    const Device *d = device(info->DevInst);
    for (int i = 0; i < d->property_count; i++)
    {
        const Property *p = &d->properties[i];
        if (p->code != code)
            continue;
        *type = p->type;
        *required = p->size;
        if (size < p->size)
            return fail(ERROR_INSUFFICIENT_BUFFER);
        memcpy(buffer, p->data, p->size);
        return 1;
    }
    return fail(ERROR_INVALID_DATA);
}

/* ---- cfgmgr32.dll ---- */

/* Writes the ID as narrow text, which PtrToStringAuto reads as UTF-8 on Linux. */
int CM_Get_Device_ID(uint32_t devinst, char *buffer, int length, uint32_t flags)
{
    const Device *d = device(devinst);
    if (d == NULL)
        return CR_INVALID_DEVNODE;
    if ((int)strlen(d->id) >= length)
        return CR_BUFFER_SMALL;
    strcpy(buffer, d->id);
    return CR_SUCCESS;
}

int CM_Get_Parent(uint32_t *result, uint32_t devinst, uint32_t flags)
{
    const Device *d = device(devinst);
    *result = 0;
    if (d == NULL)
        return CR_INVALID_DEVNODE;
    if (d->parent == 0)
        return CR_NO_SUCH_DEVNODE;
    *result = d->parent;
    return CR_SUCCESS;
}

/* Finds the first device with the given parent, from the device at index 'from' on. */
static int find_child(uint32_t *result, uint32_t parent, uint32_t from)
{
    for (uint32_t i = from; i < device_count; i++)
    {
        if (devices[i].parent == parent)
        {
            *result = i + 1;
            return CR_SUCCESS;
        }
    }
    return CR_NO_SUCH_DEVNODE;
}

int CM_Get_Child(uint32_t *result, uint32_t devinst, uint32_t flags)
{
    *result = 0;
    return device(devinst) ? find_child(result, devinst, 0) : CR_INVALID_DEVNODE;
}

int CM_Get_Sibling(uint32_t *result, uint32_t devinst, uint32_t flags)
{
    const Device *d = device(devinst);
    *result = 0;
    return d ? find_child(result, d->parent, devinst) : CR_INVALID_DEVNODE;
}

/* A null or empty ID locates the root. */
int CM_Locate_DevNodeA(int *result, const char *id, int flags)
{
    *result = 0;
    for (uint32_t i = 0; i < device_count; i++)
    {
        if (id == NULL || id[0] == 0 ? devices[i].parent == 0 : strcasecmp(devices[i].id, id) == 0)
        {
            *result = (int)(i + 1);
            return CR_SUCCESS;
        }
    }
    return CR_NO_SUCH_DEVNODE;
}
