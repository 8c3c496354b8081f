/*
 * Stand-in for kernel32 under Mono: this machine has no kernel32, so this small library exports
 * the one call that Config imports, GetPrivateProfileString, and does its work on this machine.
 * It reads the INI file, finds the section and the key (case-insensitive), and copies the value
 * trimmed of spaces, or the default, cut to size-1 characters; it returns the count copied.
 * Paths: a backslash stands for a slash, the drive c: for the folder that the environment
 * variable BACKEND_DRIVE_C names, and a file name with no directory for that drive's windows
 * folder.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;

    while (isspace((unsigned char) *s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char) end[-1]))
        end--;
    *end = '\0';
    return s;
}

static void map_path(const char *path, char *out, size_t size)
{
    const char *drive = getenv("BACKEND_DRIVE_C");
    char *p;

    if (drive == NULL)
        drive = "";
    if (strpbrk(path, "\\/") == NULL)
        snprintf(out, size, "%s/windows/%s", drive, path);
    else if (tolower((unsigned char) path[0]) == 'c' && path[1] == ':')
        snprintf(out, size, "%s%s", drive, path + 2);
    else
        snprintf(out, size, "%s", path);
    for (p = out; *p; p++)
        if (*p == '\\')
            *p = '/';
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char path[4096], line[4096];
    const char *value = def != NULL ? def : "";
    int in_section = 0, n;
    FILE *f;

    if (size <= 0)
        return 0;
    map_path(filePath, path, sizeof path);
    f = fopen(path, "r");
    while (f != NULL && fgets(line, sizeof line, f) != NULL) {
        char *s = trim(line), *end;

        if (*s == '[' && (end = strchr(s, ']')) != NULL) {
            *end = '\0';
            in_section = strcasecmp(trim(s + 1), section) == 0;
        } else if (in_section && (end = strchr(s, '=')) != NULL) {
            *end = '\0';
            if (strcasecmp(trim(s), key) == 0) {
                value = trim(end + 1);
                break;
            }
        }
    }
    n = (int) strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(retVal, value, n);
    retVal[n] = '\0';
    if (f != NULL)
        fclose(f);
    return n;
}
