/*
 * Stand-in for Windows' mpr.dll (network drives), built into libmpr.so, which Mono loads for
 * [DllImport("mpr.dll")]. No network is reached: the share \\server\share stands for the folder
 * server/share below the folder that the setting MPR_SHARE_ROOT (an environment variable) names,
 * or below the current folder when it is not set. Connecting makes a link named after the local
 * name (such as "Z:") in the current folder that points at that folder; cancelling removes it.
 */
#include <errno.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_BAD_NETPATH 53
#define ERROR_ALREADY_ASSIGNED 85
#define ERROR_BAD_DEVICE 1200
#define ERROR_NOT_CONNECTED 2250

/* NETRESOURCEA, as the plug-in marshals it. */
typedef struct
{
    int dwScope;
    int dwType;
    int dwDisplayType;
    int dwUsage;
    const char *lpLocalName;
    const char *lpRemoteName;
    const char *lpComment;
    const char *lpProvider;
} NETRESOURCEA;

int WNetAddConnection2A(const NETRESOURCEA *lpNetResource, const char *lpPassword, const char *lpUserName, int dwFlags)
{
    const char *root = getenv("MPR_SHARE_ROOT");
    char folder[PATH_MAX];
    char target[PATH_MAX];
    struct stat info;
    size_t i;

    (void)lpPassword;
    (void)lpUserName;
    (void)dwFlags;
    if (lpNetResource == NULL || lpNetResource->lpRemoteName == NULL || strncmp(lpNetResource->lpRemoteName, "\\\\", 2) != 0)
    {
        return ERROR_BAD_NETPATH;
    }
    if (snprintf(folder, sizeof folder, "%s/%s", (root != NULL && *root != '\0') ? root : ".", lpNetResource->lpRemoteName + 2) >= (int)sizeof folder)
    {
        return ERROR_BAD_NETPATH;
    }
    for (i = 0; folder[i] != '\0'; i++)
    {
        if (folder[i] == '\\')
        {
            folder[i] = '/';
        }
    }
    if (realpath(folder, target) == NULL || stat(target, &info) != 0 || !S_ISDIR(info.st_mode))
    {
        return ERROR_BAD_NETPATH;
    }
    if (symlink(target, lpNetResource->lpLocalName) != 0)
    {
        return errno == EEXIST ? ERROR_ALREADY_ASSIGNED : ERROR_BAD_DEVICE;
    }
    return NO_ERROR;
}

int WNetCancelConnection2A(const char *lpName, int dwFlags, int fForce)
{
    struct stat info;

    (void)dwFlags;
    (void)fForce;
    if (lpName == NULL || lstat(lpName, &info) != 0 || !S_ISLNK(info.st_mode) || unlink(lpName) != 0)
    {
        return ERROR_NOT_CONNECTED;
    }
    return NO_ERROR;
}
