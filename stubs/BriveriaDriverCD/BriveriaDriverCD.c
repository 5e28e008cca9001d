/*
 * Stand-in for the native helper \Lib\BriveriaDriverCD.dll behind AlleDex's DLL.cs, for machines
 * without Windows. It has the same entry points and calling conventions (cdecl, UTF-16 strings,
 * ITEM_INFO laid out as ItemInfo.cs declares it). The item list comes from the INI file that the
 * environment variable BRIVERIA_DRIVERCD_INI names, in the "Stage N" form that InstClassLibrary's
 * INIProperty_Stage reads, with Catalog for the category; the list's state is kept in a file
 * beside the INI (<ini>.state). A run that goes on after a reboot lists only what AlleDex's continued
 * run walks: the items that failed, then the selected items not yet installed. Dll_SystemPower only
 * records the request.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

typedef uint16_t WCHAR;
typedef int32_t BOOL;

#define TEXT_LENGTH 1024

typedef struct {
    int32_t ItemIndex;
    int32_t ItemNumber;
    WCHAR wszDisplayName[TEXT_LENGTH];
    WCHAR wszDisplayVersion[TEXT_LENGTH];
    WCHAR wszDescription[TEXT_LENGTH];
    BOOL bIsInstallFailed;
    BOOL bIsSelected;
    BOOL bIsInstalled;
    BOOL bNeedUninstall;
    BOOL bRebootAfterPrePatch;
    BOOL bRebootAfterUninstall;
    BOOL bRebootAfterInstall;
    BOOL bRebootAfterPostPatch;
    WCHAR wszItemType[TEXT_LENGTH];
    WCHAR wszCatalog[TEXT_LENGTH];
    int32_t dwFileSize;
    WCHAR wszExtensionID[TEXT_LENGTH];
    WCHAR wszInstallCmd[TEXT_LENGTH];
    WCHAR wszUninstallCmd[TEXT_LENGTH];
    WCHAR wszInstallFile[TEXT_LENGTH];
    WCHAR wszInstallParameter[TEXT_LENGTH];
    WCHAR wszUninstallFile[TEXT_LENGTH];
    WCHAR wszUninstallParameter[TEXT_LENGTH];
    WCHAR wszPreExecute[TEXT_LENGTH];
    WCHAR wszPostExecute[TEXT_LENGTH];
    WCHAR wszHardwareID[TEXT_LENGTH];
    WCHAR wszDate[TEXT_LENGTH];
    WCHAR wszVersion[TEXT_LENGTH];
    WCHAR wszVersionPath[TEXT_LENGTH];
    int32_t dwWaitTime;
    BOOL bIgnoreHardwareCheck;
    BOOL bIgnoreVersionCheck;
} ITEM_INFO;

/* One item: its fields for the caller, and the folder and file its install command runs. */
typedef struct {
    ITEM_INFO info;
    char folder[8192];
    char file[TEXT_LENGTH];
    char parameter[TEXT_LENGTH];
} ITEM;

typedef struct {
    char section[256];
    char key[256];
    char value[TEXT_LENGTH];
} ENTRY;

static ITEM *items;
static int item_count;
static int list_count; /* the items the caller sees, the first list_count of items */
static ENTRY *entries;
static int entry_count;
static BOOL is_reboot;
static BOOL is_continue;
static char state_path[4096];
static char power[16];

/* --- text ------------------------------------------------------------------------------------ */

static void copy_text(char *out, size_t size, const char *in)
{
    snprintf(out, size, "%s", in);
}

static void utf8_to_utf16(const char *in, WCHAR *out, size_t size)
{
    size_t n = 0;
    const unsigned char *s = (const unsigned char *)in;
    while (*s && n + 2 < size) {
        uint32_t c = *s++;
        if (c >= 0xF0 && s[0] && s[1] && s[2]) {
            c = ((c & 0x07) << 18) | ((s[0] & 0x3Fu) << 12) | ((s[1] & 0x3Fu) << 6) | (s[2] & 0x3Fu);
            s += 3;
        } else if (c >= 0xE0 && s[0] && s[1]) {
            c = ((c & 0x0F) << 12) | ((s[0] & 0x3Fu) << 6) | (s[1] & 0x3Fu);
            s += 2;
        } else if (c >= 0xC0 && s[0]) {
            c = ((c & 0x1F) << 6) | (s[0] & 0x3Fu);
            s += 1;
        }
        if (c >= 0x10000) {
            c -= 0x10000;
            out[n++] = (WCHAR)(0xD800 | (c >> 10));
            out[n++] = (WCHAR)(0xDC00 | (c & 0x3FF));
        } else {
            out[n++] = (WCHAR)c;
        }
    }
    out[n] = 0;
}

/* A UTF-16 string as UTF-8, in a buffer the caller frees; NULL gives NULL. */
static char *utf16_to_utf8(const WCHAR *in)
{
    if (in == NULL) {
        return NULL;
    }
    size_t length = 0;
    while (in[length]) {
        length++;
    }
    char *out = malloc(length * 4 + 1);
    size_t n = 0;
    for (size_t i = 0; out != NULL && i < length; i++) {
        uint32_t c = in[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length) {
            c = 0x10000 + ((c - 0xD800) << 10) + (in[++i] - 0xDC00u);
        }
        if (c < 0x80) {
            out[n++] = (char)c;
        } else if (c < 0x800) {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[n++] = (char)(0xF0 | (c >> 18));
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    if (out != NULL) {
        out[n] = 0;
    }
    return out;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') {
        s++;
    }
    size_t n = strlen(s);
    while (n > 0 && (s[n - 1] == ' ' || s[n - 1] == '\t' || s[n - 1] == '\r' || s[n - 1] == '\n')) {
        s[--n] = 0;
    }
    return s;
}

/* --- INI ------------------------------------------------------------------------------------- */

static int read_ini(const char *path)
{
    FILE *file = fopen(path, "r");
    if (file == NULL) {
        return 0;
    }
    char line[8192];
    char section[256] = "";
    int capacity = 0;
    while (fgets(line, sizeof line, file)) {
        char *text = trim(line);
        char *equals = strchr(text, '=');
        if (text[0] == '[') {
            char *end = strchr(text, ']');
            if (end) {
                *end = 0;
            }
            copy_text(section, sizeof section, trim(text + 1));
        } else if (text[0] != ';' && equals != NULL) {
            *equals = 0;
            if (entry_count == capacity) {
                capacity = capacity ? capacity * 2 : 64;
                entries = realloc(entries, sizeof(ENTRY) * capacity);
            }
            ENTRY *entry = &entries[entry_count++];
            copy_text(entry->section, sizeof entry->section, section);
            copy_text(entry->key, sizeof entry->key, trim(text));
            copy_text(entry->value, sizeof entry->value, trim(equals + 1));
        }
    }
    fclose(file);
    return 1;
}

/* The first value of the key in the section, names ignoring case; "" when missing. */
static const char *ini_value(const char *section, const char *key)
{
    for (int i = 0; i < entry_count; i++) {
        if (strcasecmp(entries[i].section, section) == 0 && strcasecmp(entries[i].key, key) == 0) {
            return entries[i].value;
        }
    }
    return "";
}

static BOOL ini_flag(const char *section, const char *key)
{
    return strcmp(ini_value(section, key), "1") == 0;
}

static void ini_text(const char *section, const char *key, WCHAR *out)
{
    utf8_to_utf16(ini_value(section, key), out, TEXT_LENGTH);
}

/* Splits "<path>%%<parameter>", then the path at its last backslash, as INIProperty_Stage does. */
static void split_command(const char *command, char *folder, char *file, char *parameter)
{
    char path[TEXT_LENGTH];
    copy_text(path, sizeof path, command);
    char *percent = strstr(path, "%%");
    copy_text(parameter, TEXT_LENGTH, percent ? percent + 2 : "");
    if (percent) {
        *percent = 0;
    }
    char *slash = strrchr(path, '\\');
    copy_text(file, TEXT_LENGTH, slash ? slash + 1 : path);
    if (slash) {
        *slash = 0;
    }
    copy_text(folder, TEXT_LENGTH, slash ? path : "");
}

static int compare_number(const void *a, const void *b)
{
    return ((const ITEM *)a)->info.ItemNumber - ((const ITEM *)b)->info.ItemNumber;
}

/* One item for each [Stage N] section, in the order of N. */
static void load_items(const char *ini_path)
{
    char base[4096];
    const char *start = ini_value("ScdInst", sizeof(void *) == 8 ? "AsStart64" : "AsStart");
    copy_text(base, sizeof base, start[0] ? start : ini_path);
    if (!start[0]) {
        char *slash = strrchr(base, '/');
        if (slash) {
            *slash = 0;
        } else {
            copy_text(base, sizeof base, ".");
        }
    }

    for (int i = 0; i < entry_count; i++) {
        const char *section = entries[i].section;
        int number, known = 0;
        char rest;
        if (strncasecmp(section, "Stage ", 6) != 0 || sscanf(section + 6, "%d%c", &number, &rest) != 1) {
            continue;
        }
        for (int j = 0; j < item_count; j++) {
            known |= items[j].info.ItemNumber == number;
        }
        if (known) {
            continue;
        }
        items = realloc(items, sizeof(ITEM) * (item_count + 1));
        ITEM *item = &items[item_count++];
        ITEM_INFO *info = &item->info;
        char folder[TEXT_LENGTH], file[TEXT_LENGTH], parameter[TEXT_LENGTH], path[10240];
        struct stat st;
        memset(item, 0, sizeof *item);

        info->ItemNumber = number;
        info->bIsSelected = 1;
        ini_text(section, "APP_Name", info->wszDisplayName);
        ini_text(section, "Version", info->wszDisplayVersion);
        ini_text(section, "Description", info->wszDescription);
        info->bNeedUninstall = ini_value(section, "Slient_Uninstall_Cmd")[0] != 0;
        info->bRebootAfterPrePatch = ini_flag(section, "RBTAFTPRE");
        info->bRebootAfterUninstall = ini_flag(section, "RBTAFTUNINST");
        info->bRebootAfterInstall = ini_flag(section, "RBTAFTINST");
        info->bRebootAfterPostPatch = ini_flag(section, "Restart");
        ini_text(section, "Type", info->wszItemType);
        ini_text(section, "Catalog", info->wszCatalog);
        ini_text(section, "DriverExtensionID", info->wszExtensionID);
        ini_text(section, "AsCmd", info->wszInstallCmd);
        ini_text(section, "Slient_Uninstall_Cmd", info->wszUninstallCmd);
        ini_text(section, "AsPreCheck", info->wszPreExecute);
        ini_text(section, "AsPostCheck", info->wszPostExecute);
        ini_text(section, "HW_ID_1", info->wszHardwareID);
        ini_text(section, "Date_1", info->wszDate);
        ini_text(section, "Version_1", info->wszVersion);
        ini_text(section, "Version_Path", info->wszVersionPath);
        info->dwWaitTime = atoi(ini_value(section, "Wait_Time"));
        info->bIgnoreHardwareCheck = ini_flag(section, "Ignore_HW_Checking");
        info->bIgnoreVersionCheck = ini_flag(section, "ignore_Version_Checking");

        split_command(ini_value(section, "Slient_Uninstall_Cmd"), folder, file, parameter);
        utf8_to_utf16(file, info->wszUninstallFile, TEXT_LENGTH);
        utf8_to_utf16(parameter, info->wszUninstallParameter, TEXT_LENGTH);

        /* The install command runs in <AsStart>/<AsName>/<folder of AsCmd>; the size is in KB. */
        split_command(ini_value(section, "AsCmd"), folder, item->file, item->parameter);
        utf8_to_utf16(item->file, info->wszInstallFile, TEXT_LENGTH);
        utf8_to_utf16(item->parameter, info->wszInstallParameter, TEXT_LENGTH);
        snprintf(item->folder, sizeof item->folder, "%s/%s%s%s", base, ini_value(section, "AsName"), folder[0] ? "/" : "", folder);
        snprintf(path, sizeof path, "%s/%s", item->folder, item->file);
        info->dwFileSize = stat(path, &st) == 0 ? (int32_t)(st.st_size / 1024) : 0;
    }
    qsort(items, item_count, sizeof(ITEM), compare_number);
    for (int i = 0; i < item_count; i++) {
        items[i].info.ItemIndex = i;
    }
}

/* --- state ----------------------------------------------------------------------------------- */

static void save_state(void)
{
    FILE *file = fopen(state_path, "w");
    if (file == NULL) {
        return;
    }
    fprintf(file, "Reboot=%d\nPower=%s\n", is_reboot ? 1 : 0, power);
    for (int i = 0; i < item_count; i++) {
        const ITEM_INFO *info = &items[i].info;
        fprintf(file, "Item%d=%d%d%d\n", info->ItemNumber, info->bIsSelected ? 1 : 0, info->bIsInstalled ? 1 : 0, info->bIsInstallFailed ? 1 : 0);
    }
    fclose(file);
}

/* The saved flags come back; a run that stopped for a reboot goes on (IsContinue). */
static void load_state(void)
{
    FILE *file = fopen(state_path, "r");
    if (file == NULL) {
        return;
    }
    char line[256];
    while (fgets(line, sizeof line, file)) {
        int number;
        char flags[4];
        if (strncmp(line, "Reboot=1", 8) == 0) {
            is_continue = 1;
        } else if (sscanf(line, "Item%d=%3s", &number, flags) == 2 && strlen(flags) == 3) {
            for (int i = 0; i < item_count; i++) {
                if (items[i].info.ItemNumber == number) {
                    items[i].info.bIsSelected = flags[0] == '1';
                    items[i].info.bIsInstalled = flags[1] == '1';
                    items[i].info.bIsInstallFailed = flags[2] == '1';
                }
            }
        }
    }
    fclose(file);
}

/* 0: failed in the stopped run, 1: selected and not yet installed, 2: installed or not selected. */
static int continue_rank(const ITEM_INFO *info)
{
    if (info->bIsInstalled || !info->bIsSelected) {
        return 2;
    }
    return info->bIsInstallFailed ? 0 : 1;
}

static int compare_continue(const void *a, const void *b)
{
    int rank = continue_rank(&((const ITEM *)a)->info) - continue_rank(&((const ITEM *)b)->info);
    return rank ? rank : compare_number(a, b);
}

/*
 * Main_Page's continued run skips the leading failed rows, then installs the rest: the list holds
 * the failed items, then those still to install, each in stage order. The others stay behind them,
 * unlisted, so the state file keeps them.
 */
static void order_continued_run(void)
{
    qsort(items, item_count, sizeof(ITEM), compare_continue);
    list_count = 0;
    for (int i = 0; i < item_count; i++) {
        items[i].info.ItemIndex = i;
        list_count += continue_rank(&items[i].info) < 2;
    }
}

/* --- entry points ---------------------------------------------------------------------------- */

BOOL Dll_UnInitialize(void)
{
    free(items);
    free(entries);
    items = NULL;
    entries = NULL;
    item_count = list_count = entry_count = 0;
    return 1;
}

/* False when the INI is missing or holds no stage. */
BOOL Dll_Initialize(void)
{
    const char *ini_path = getenv("BRIVERIA_DRIVERCD_INI");
    Dll_UnInitialize();
    is_reboot = is_continue = 0;
    power[0] = 0;
    if (ini_path == NULL || !read_ini(ini_path)) {
        return 0;
    }
    load_items(ini_path);
    snprintf(state_path, sizeof state_path, "%s.state", ini_path);
    load_state();
    list_count = item_count;
    if (is_continue) {
        order_continued_run();
    }
    save_state();
    return item_count > 0;
}

BOOL Dll_GetIsContinue(void)
{
    return is_continue;
}

BOOL Dll_GetIsReboot(void)
{
    return is_reboot;
}

int32_t Dll_GetVectorSize(void)
{
    return list_count;
}

void Dll_GetItemInfo(int32_t index, ITEM_INFO *info)
{
    if (index >= 0 && index < list_count) {
        *info = items[index].info;
    }
}

void Dll_SetCheckBox(int32_t index, BOOL selected)
{
    if (index >= 0 && index < list_count) {
        items[index].info.bIsSelected = selected ? 1 : 0;
        save_state();
    }
}

/*
 * Runs the item's install command in its folder. Exit code 0 is installed (and no longer
 * selected, so a continued run skips it), any other code failed. An installed item with
 * RBTAFTINST=1 asks for a reboot.
 */
BOOL Dll_InstallItems(int32_t index)
{
    if (index < 0 || index >= list_count) {
        return 0;
    }
    ITEM *item = &items[index];
    int status = -1;
    pid_t pid = fork();
    if (pid == 0) {
        if (chdir(item->folder) == 0) {
            execl("/bin/sh", "sh", "-c", "exec \"./$0\" $1", item->file, item->parameter, (char *)NULL);
        }
        _exit(127);
    }
    if (pid > 0 && waitpid(pid, &status, 0) == pid && WIFEXITED(status)) {
        status = WEXITSTATUS(status);
    } else {
        status = -1;
    }
    item->info.bIsInstalled = status == 0;
    item->info.bIsInstallFailed = status != 0;
    if (status == 0) {
        item->info.bIsSelected = 0;
        is_reboot |= item->info.bRebootAfterInstall;
    }
    save_state();
    return status == 0;
}

/* Records the request in the state file; the machine is never restarted or shut down. */
void Dll_SystemPower(BOOL shutdown)
{
    copy_text(power, sizeof power, shutdown ? "Shutdown" : "Restart");
    save_state();
}

/* Appends "[time] [function] text (Return Code: n)" to the log, the parts that are given. */
static BOOL write_log(const WCHAR *path, const WCHAR *text, const int32_t *code, const WCHAR *function, BOOL with_time, BOOL new_line)
{
    char *file_name = utf16_to_utf8(path);
    char *message = utf16_to_utf8(text);
    char *name = utf16_to_utf8(function);
    FILE *file = file_name ? fopen(file_name, "a") : NULL;
    if (file != NULL) {
        if (with_time) {
            char stamp[32];
            time_t now = time(NULL);
            strftime(stamp, sizeof stamp, "%Y/%m/%d %H:%M:%S", localtime(&now));
            fprintf(file, "[%s] ", stamp);
        }
        if (name != NULL && name[0]) {
            fprintf(file, "[%s] ", name);
        }
        fputs(message ? message : "", file);
        if (code != NULL) {
            fprintf(file, " (Return Code: %d)", *code);
        }
        if (new_line) {
            fputc('\n', file);
        }
        fclose(file);
    }
    free(file_name);
    free(message);
    free(name);
    return file != NULL;
}

BOOL WriteLogFile(const WCHAR *path, const WCHAR *text, const WCHAR *function, BOOL with_time)
{
    return write_log(path, text, NULL, function, with_time, 0);
}

BOOL WriteLogFileN(const WCHAR *path, const WCHAR *text, const WCHAR *function, BOOL with_time)
{
    return write_log(path, text, NULL, function, with_time, 1);
}

BOOL WriteLogFileReturnCode(const WCHAR *path, const WCHAR *text, int32_t code, const WCHAR *function, BOOL with_time)
{
    return write_log(path, text, &code, function, with_time, 0);
}

BOOL WriteLogFileReturnCodeN(const WCHAR *path, const WCHAR *text, int32_t code, const WCHAR *function, BOOL with_time)
{
    return write_log(path, text, &code, function, with_time, 1);
}

/* A blank 1x1 JPEG stands for the picture of the desktop. */
static const unsigned char blank_jpeg[] = {
    0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0x00, 0x01,
    0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00, 0xFF, 0xDB, 0x00, 0x43,
    0x00, 0x10, 0x0B, 0x0C, 0x0E, 0x0C, 0x0A, 0x10, 0x0E, 0x0D, 0x0E, 0x12,
    0x11, 0x10, 0x13, 0x18, 0x28, 0x1A, 0x18, 0x16, 0x16, 0x18, 0x31, 0x23,
    0x25, 0x1D, 0x28, 0x3A, 0x33, 0x3D, 0x3C, 0x39, 0x33, 0x38, 0x37, 0x40,
    0x48, 0x5C, 0x4E, 0x40, 0x44, 0x57, 0x45, 0x37, 0x38, 0x50, 0x6D, 0x51,
    0x57, 0x5F, 0x62, 0x67, 0x68, 0x67, 0x3E, 0x4D, 0x71, 0x79, 0x70, 0x64,
    0x78, 0x5C, 0x65, 0x67, 0x63, 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x01,
    0x00, 0x01, 0x01, 0x01, 0x11, 0x00, 0xFF, 0xC4, 0x00, 0x14, 0x00, 0x01,
    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
    0x00, 0x00, 0x00, 0x07, 0xFF, 0xC4, 0x00, 0x14, 0x10, 0x01, 0x00, 0x00,
    0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
    0x00, 0x00, 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00,
    0x40, 0x7F, 0xFF, 0xD9
};

BOOL Dll_SnapshotDesktop(const WCHAR *file_name)
{
    char *name = utf16_to_utf8(file_name);
    FILE *file = name ? fopen(name, "wb") : NULL;
    free(name);
    if (file == NULL) {
        return 0;
    }
    size_t written = fwrite(blank_jpeg, 1, sizeof blank_jpeg, file);
    return fclose(file) == 0 && written == sizeof blank_jpeg;
}
