/* Stand-in for the device: the security manager client's privacy policies. Each application and
   privilege pair of an installed package has a level ("Allow", "Ask user", "Deny"): the device data
   file's, else "Allow"; an update request sent changes them for the run. */
#include <stdlib.h>
#include <string.h>
#include "device.h"

#define API __attribute__((visibility("default")))

enum {
    SECURITY_MANAGER_SUCCESS = 0,
    SECURITY_MANAGER_ERROR_INPUT_PARAM = -1,
    SECURITY_MANAGER_ERROR_MEMORY = -2,
    SECURITY_MANAGER_ERROR_ACCESS_DENIED = -4,
    SECURITY_MANAGER_ERROR_UNKNOWN = -5,
};

typedef struct policy_entry { char *app, *privilege, *level; } policy_entry;
typedef struct policy_update_req { policy_entry **entries; unsigned int count; } policy_update_req;

static int set_text(char **field, const char *value)
{
    if (!value)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    free(*field);
    *field = strdup(value);
    return *field ? SECURITY_MANAGER_SUCCESS : SECURITY_MANAGER_ERROR_MEMORY;
}

API int security_manager_policy_entry_new(policy_entry **p_entry)
{
    if (!p_entry)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    *p_entry = calloc(1, sizeof(policy_entry));
    return *p_entry ? SECURITY_MANAGER_SUCCESS : SECURITY_MANAGER_ERROR_MEMORY;
}

API int security_manager_policy_entry_set_application(policy_entry *p_entry, const char *app_id)
{
    return p_entry ? set_text(&p_entry->app, app_id) : SECURITY_MANAGER_ERROR_INPUT_PARAM;
}

API int security_manager_policy_entry_set_privilege(policy_entry *p_entry, const char *privilege)
{
    return p_entry ? set_text(&p_entry->privilege, privilege) : SECURITY_MANAGER_ERROR_INPUT_PARAM;
}

API int security_manager_policy_entry_set_level(policy_entry *p_entry, const char *policy_level)
{
    return p_entry ? set_text(&p_entry->level, policy_level) : SECURITY_MANAGER_ERROR_INPUT_PARAM;
}

/* The strings belong to the entry. */
API const char *security_manager_policy_entry_get_level(policy_entry *p_entry)
{
    return p_entry ? p_entry->level : NULL;
}

API const char *security_manager_policy_entry_get_privilege(policy_entry *p_entry)
{
    return p_entry ? p_entry->privilege : NULL;
}

API void security_manager_policy_entry_free(policy_entry *p_entry)
{
    if (!p_entry)
        return;
    free(p_entry->app);
    free(p_entry->privilege);
    free(p_entry->level);
    free(p_entry);
}

static const char *level_of(const char *app, const char *privilege)
{
    for (int i = 0; i < dev.n_policy; i++)
        if (!strcmp(dev.policy[i].app, app) && !strcmp(dev.policy[i].privilege, privilege))
            return dev.policy[i].level;
    return "Allow";
}

API int security_manager_get_policy(policy_entry *p_filter, policy_entry ***ppp_privs_policy, unsigned int *p_size)
{
    if (!p_filter || !ppp_privs_policy || !p_size)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    if (device_load() != 0)
        return SECURITY_MANAGER_ERROR_UNKNOWN;
    policy_entry **found = calloc(DEVICE_MAX, sizeof(policy_entry *));
    unsigned int count = 0;
    for (int a = 0; a < dev.n_app; a++) {
        if (p_filter->app && strcmp(p_filter->app, dev.app[a].id))
            continue;
        for (int u = 0; u < dev.n_uses && count < DEVICE_MAX; u++) {
            if (strcmp(dev.uses[u].package, dev.app[a].package) || (p_filter->privilege && strcmp(p_filter->privilege, dev.uses[u].privilege)))
                continue;
            policy_entry *entry = calloc(1, sizeof(policy_entry));
            entry->app = strdup(dev.app[a].id);
            entry->privilege = strdup(dev.uses[u].privilege);
            entry->level = strdup(level_of(dev.app[a].id, dev.uses[u].privilege));
            found[count++] = entry;
        }
    }
    *ppp_privs_policy = found;
    *p_size = count;
    return SECURITY_MANAGER_SUCCESS;
}

API int security_manager_policy_update_req_new(policy_update_req **pp_req)
{
    if (!pp_req)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    *pp_req = calloc(1, sizeof(policy_update_req));
    return *pp_req ? SECURITY_MANAGER_SUCCESS : SECURITY_MANAGER_ERROR_MEMORY;
}

API int security_manager_policy_update_req_add_entry(policy_update_req *p_req, const policy_entry *p_entry)
{
    if (!p_req || !p_entry)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    policy_entry **entries = realloc(p_req->entries, (p_req->count + 1) * sizeof(policy_entry *));
    if (!entries)
        return SECURITY_MANAGER_ERROR_MEMORY;
    entries[p_req->count++] = (policy_entry *)p_entry;
    p_req->entries = entries;
    return SECURITY_MANAGER_SUCCESS;
}

API int security_manager_policy_update_send(policy_update_req *p_req)
{
    if (!p_req)
        return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    if (device_load() != 0)
        return SECURITY_MANAGER_ERROR_UNKNOWN;
    for (unsigned int i = 0; i < p_req->count; i++) {
        policy_entry *entry = p_req->entries[i];
        if (!entry->app || !entry->privilege || !entry->level)
            return SECURITY_MANAGER_ERROR_INPUT_PARAM;
    }
    for (unsigned int i = 0; i < p_req->count; i++) {
        policy_entry *entry = p_req->entries[i];
        int p = 0;
        while (p < dev.n_policy && (strcmp(dev.policy[p].app, entry->app) || strcmp(dev.policy[p].privilege, entry->privilege)))
            p++;
        if (p == DEVICE_MAX * 4)
            return SECURITY_MANAGER_ERROR_MEMORY;
        if (p == dev.n_policy) {
            dev.policy[p].app = strdup(entry->app);
            dev.policy[p].privilege = strdup(entry->privilege);
            dev.n_policy++;
        } else {
            free(dev.policy[p].level);
        }
        dev.policy[p].level = strdup(entry->level);
    }
    return SECURITY_MANAGER_SUCCESS;
}

API void security_manager_policy_update_req_free(policy_update_req *p_req)
{
    if (!p_req)
        return;
    free(p_req->entries);
    free(p_req);
}
