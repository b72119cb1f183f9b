/* Stand-in for G4W's native library outlookAddin.dll, built as liboutlookAddin.so.
 * It works on plain text files in its own folder: users.txt ("user password" a line),
 * paxfiles.txt (a pax file number a line) and mails.txt, where each registered mail is
 * appended as "number path". Results are Win32 BOOLs; errorMsg is a buffer of 512 chars. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define ERROR_SIZE 512

static void data_file(const char *name, char *path, size_t size)
{
    Dl_info info;
    dladdr((void *)data_file, &info);
    const char *slash = strrchr(info.dli_fname, '/');
    if (slash)
        snprintf(path, size, "%.*s/%s", (int)(slash - info.dli_fname), info.dli_fname, name);
    else
        snprintf(path, size, "%s", name);
}

static int has_line(const char *name, const char *wanted)
{
    char path[4096], line[1024];
    int found = 0;
    data_file(name, path, sizeof path);
    FILE *file = fopen(path, "r");
    if (!file)
        return 0;
    while (!found && fgets(line, sizeof line, file)) {
        line[strcspn(line, "\r\n")] = '\0';
        found = strcmp(line, wanted) == 0;
    }
    fclose(file);
    return found;
}

int VerifySettings(const char *username, const char *password, char *errorMsg)
{
    char line[1024];
    snprintf(line, sizeof line, "%s %s", username, password);
    return has_line("users.txt", line);
}

int IsPaxFileExists(const char *username, const char *password, int paxfileNumber, char *errorMsg)
{
    char line[32];
    snprintf(line, sizeof line, "%d", paxfileNumber);
    return VerifySettings(username, password, errorMsg) && has_line("paxfiles.txt", line);
}

int AddMessageFileToPaxfile(const char *username, const char *password, int paxfileNumber, const char *path, char *errorMsg)
{
    char mails[4096];
    if (!VerifySettings(username, password, errorMsg)) {
        snprintf(errorMsg, ERROR_SIZE, "Wrong user name / password");
        return 0;
    }
    if (!IsPaxFileExists(username, password, paxfileNumber, errorMsg)) {
        snprintf(errorMsg, ERROR_SIZE, "Pax file %d does not exist", paxfileNumber);
        return 0;
    }
    if (access(path, R_OK) != 0) {
        snprintf(errorMsg, ERROR_SIZE, "Mail file %s cannot be read", path);
        return 0;
    }
    data_file("mails.txt", mails, sizeof mails);
    FILE *file = fopen(mails, "a");
    if (!file) {
        snprintf(errorMsg, ERROR_SIZE, "Cannot write %s", mails);
        return 0;
    }
    fprintf(file, "%d %s\n", paxfileNumber, path);
    fclose(file);
    return 1;
}
