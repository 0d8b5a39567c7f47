/* Stand-in for the Windows Mobile device's coredll.dll (kernel and GDI), built into
   libcoredll.so, which Mono loads for [DllImport("coredll.dll")]. */
#include <errno.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define IOCTL_HAL_GET_DEVICEID 0x01010054
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INSUFFICIENT_BUFFER 122
#define HEADER_SIZE 20

static void put_int(unsigned char *buf, int offset, int value)
{
    memcpy(buf + offset, &value, sizeof value);
}

/* Fills the DEVICE_ID layout: total size, preset offset and size, platform offset and size,
   then the preset bytes (this machine's /etc/machine-id) and the platform bytes (its host name). */
int KernelIoControl(int code, void *in, int in_size, unsigned char *out, int out_size, int *returned)
{
    char preset[128] = "", platform[128] = "";
    FILE *f;
    int preset_size, platform_size, total;

    if (code != IOCTL_HAL_GET_DEVICEID) {
        errno = ERROR_NOT_SUPPORTED;
        return 0;
    }
    f = fopen("/etc/machine-id", "r");
    if (f != NULL) {
        if (fgets(preset, sizeof preset, f) == NULL) preset[0] = '\0';
        fclose(f);
    }
    preset[strcspn(preset, "\r\n")] = '\0';
    gethostname(platform, sizeof platform - 1);
    preset_size = (int)strlen(preset);
    platform_size = (int)strlen(platform);
    total = HEADER_SIZE + preset_size + platform_size;
    if (out == NULL || out_size < total) {
        if (out != NULL && out_size >= 4) put_int(out, 0, total);
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    put_int(out, 0, total);
    put_int(out, 4, HEADER_SIZE);
    put_int(out, 8, preset_size);
    put_int(out, 12, HEADER_SIZE + preset_size);
    put_int(out, 16, platform_size);
    memcpy(out + HEADER_SIZE, preset, preset_size);
    memcpy(out + HEADER_SIZE + preset_size, platform, platform_size);
    if (returned != NULL) *returned = total;
    return 1;
}

/* No renderer here: the caller falls back to a solid fill. */
int GradientFill(void *hdc, void *vertices, unsigned int vertex_count, void *mesh,
                 unsigned int mesh_count, unsigned int mode)
{
    return 0;
}
