/* Stand-in for the device: the privilege information library (privacy categories, their display
   names, and which privileges of which packages belong to them), over the device data file. Lists
   are made with the machine's real GLib; strings are the caller's to free with libc free. */
#include <stdbool.h>
#include <stdlib.h>
#include <string.h>
#include "device.h"

#define API __attribute__((visibility("default")))

enum { PRVMGR_ERR_NONE = 0, PRVMGR_ERR_OUT_OF_MEMORY = -12, PRVMGR_ERR_INVALID_PARAMETER = -22, PRVMGR_ERR_INTERNAL_ERROR = -0x0100 };

/* GLib's list node and the one call used, declared here since GLib's headers are not installed. */
typedef struct _GList { void *data; struct _GList *next, *prev; } GList;
extern GList *g_list_append(GList *list, void *data);

static GList *append_copy(GList *list, const char *text)
{
    return g_list_append(list, strdup(text));
}

API int privilege_info_is_user_settable(const char *pkgid, const char *privacy)
{
    if (!pkgid || !privacy || device_load() != 0)
        return -1;
    int package = device_package(pkgid);
    return package >= 0 && !dev.package[package].preloaded ? 1 : 0;
}

API int privilege_info_get_privacy_display(const char *privacy, char **name)
{
    if (!privacy || !name)
        return PRVMGR_ERR_INVALID_PARAMETER;
    if (device_load() != 0)
        return PRVMGR_ERR_INTERNAL_ERROR;
    for (int i = 0; i < dev.n_privacy; i++) {
        if (!strcmp(dev.privacy[i].id, privacy)) {
            *name = strdup(dev.privacy[i].name);
            return *name ? PRVMGR_ERR_NONE : PRVMGR_ERR_OUT_OF_MEMORY;
        }
    }
    return PRVMGR_ERR_INVALID_PARAMETER;
}

API int privilege_info_get_privacy_list(GList **privacy_list)
{
    if (!privacy_list)
        return PRVMGR_ERR_INVALID_PARAMETER;
    if (device_load() != 0)
        return PRVMGR_ERR_INTERNAL_ERROR;
    GList *list = NULL;
    for (int i = 0; i < dev.n_privacy; i++)
        list = append_copy(list, dev.privacy[i].id);
    *privacy_list = list;
    return PRVMGR_ERR_NONE;
}

API int privilege_package_info_is_privacy_requestable(unsigned int uid, const char *pkgid, const char *privilege, bool *result)
{
    if (!pkgid || !privilege || !result)
        return PRVMGR_ERR_INVALID_PARAMETER;
    if (device_load() != 0)
        return PRVMGR_ERR_INTERNAL_ERROR;
    int package = device_package(pkgid);
    *result = package >= 0 && dev.package[package].requestable && device_uses(pkgid, privilege) && device_privacy_of(privilege);
    return PRVMGR_ERR_NONE;
}

API int privilege_package_info_get_privilege_list_by_pkgid_and_privacy(unsigned int uid, const char *pkgid, const char *privacy, GList **privilege_list)
{
    if (!pkgid || !privacy || !privilege_list)
        return PRVMGR_ERR_INVALID_PARAMETER;
    if (device_load() != 0)
        return PRVMGR_ERR_INTERNAL_ERROR;
    GList *list = NULL;
    for (int i = 0; i < dev.n_uses; i++) {
        const char *of = device_privacy_of(dev.uses[i].privilege);
        if (!strcmp(dev.uses[i].package, pkgid) && of && !strcmp(of, privacy))
            list = append_copy(list, dev.uses[i].privilege);
    }
    *privilege_list = list;
    return PRVMGR_ERR_NONE;
}

API int privilege_package_info_get_package_list_by_privacy(unsigned int uid, const char *privacy, GList **package_list)
{
    if (!privacy || !package_list)
        return PRVMGR_ERR_INVALID_PARAMETER;
    if (device_load() != 0)
        return PRVMGR_ERR_INTERNAL_ERROR;
    GList *list = NULL;
    for (int p = 0; p < dev.n_package; p++) {
        for (int i = 0; i < dev.n_uses; i++) {
            const char *of = device_privacy_of(dev.uses[i].privilege);
            if (!strcmp(dev.uses[i].package, dev.package[p].id) && of && !strcmp(of, privacy)) {
                list = append_copy(list, dev.package[p].id);
                break;
            }
        }
    }
    *package_list = list;
    return PRVMGR_ERR_NONE;
}
