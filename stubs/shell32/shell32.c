/*
 * Stand-in for shell32.dll's SHGetSpecialFolderLocation and SHChangeNotify on machines without
 * Windows. The item list names its folder in its one item, and a change notice is written to
 * standard error as the shell would receive it.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0x00000000u
#define E_INVALIDARG 0x80070057u
#define SHCNF_TYPE 0x00FFu
#define SHCNF_IDLIST 0x0000u
#define SHCNF_PATHA 0x0001u

static const struct { int csidl; const char *name; } folders[] = {
    { 0x0000, "Desktop" },
    { 0x0005, "Documents" },
    { 0x0011, "This PC" },
    { 0x0012, "Network" },
    { 0x001A, "AppData" },
    { 0x0024, "Windows" },
    { 0x0026, "Program Files" },
};

/* An item list: one item (a USHORT size, then the folder's name), then a zero size. */
uint32_t SHGetSpecialFolderLocation(void *hwnd, int csidl, void **ppidl)
{
    (void)hwnd;
    *ppidl = NULL;
    for (size_t i = 0; i < sizeof folders / sizeof folders[0]; i++) {
        if (folders[i].csidl == csidl) {
            size_t length = strlen(folders[i].name) + 1;
            uint16_t size = (uint16_t)(sizeof(uint16_t) + length);
            unsigned char *list = calloc(1, size + sizeof(uint16_t));
            if (list == NULL) {
                return E_INVALIDARG;
            }
            memcpy(list, &size, sizeof size);
            memcpy(list + sizeof size, folders[i].name, length);
            *ppidl = list;
            return S_OK;
        }
    }
    return E_INVALIDARG;
}

static void print_item(const char *label, const void *item, uint32_t type)
{
    if (item == NULL) {
        return;
    }
    if (type == SHCNF_IDLIST) {
        uint16_t size;
        memcpy(&size, item, sizeof size);
        fprintf(stderr, " %s=%s", label, size > sizeof size ? (const char *)item + sizeof size : "(empty item list)");
    } else if (type == SHCNF_PATHA) {
        fprintf(stderr, " %s=%s", label, (const char *)item);
    } else {
        fprintf(stderr, " %s=%p", label, item);
    }
}

void SHChangeNotify(int32_t event, uint32_t flags, const void *item1, const void *item2)
{
    fprintf(stderr, "SHChangeNotify event=0x%08X flags=0x%04X", (unsigned)event, (unsigned)flags);
    print_item("item1", item1, flags & SHCNF_TYPE);
    print_item("item2", item2, flags & SHCNF_TYPE);
    fputc('\n', stderr);
}
