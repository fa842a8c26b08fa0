/* Stand-in for the device: reads the device data file for the two privacy library stand-ins. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "device.h"

struct device dev;

static char *next_word(char **line)
{
    char *word = strtok_r(NULL, " \t\r\n", line);
    return strdup(word ? word : "");
}

static char *rest(char **line)
{
    if (!*line)
        return strdup("");
    char *text = *line + strspn(*line, " \t");
    text[strcspn(text, "\r\n")] = '\0';
    return strdup(text);
}

int device_load(void)
{
    char path[4096];
    const char *env = getenv("TIZEN_DEVICE_DATA");
    if (env && *env) {
        snprintf(path, sizeof path, "%s", env);
    } else {
        Dl_info info;
        dladdr((void *)device_load, &info);
        snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "device.txt");
    }
    if (strcmp(path, dev.path) == 0)
        return 0;
    FILE *file = fopen(path, "r");
    if (!file)
        return -1;
    memset(&dev, 0, sizeof dev);
    snprintf(dev.path, sizeof dev.path, "%s", path);
    char buffer[4096];
    while (fgets(buffer, sizeof buffer, file)) {
        char *line;
        char *kind = strtok_r(buffer, " \t\r\n", &line);
        if (!kind || kind[0] == '#')
            continue;
        if (!strcmp(kind, "privacy") && dev.n_privacy < DEVICE_MAX) {
            dev.privacy[dev.n_privacy].id = next_word(&line);
            dev.privacy[dev.n_privacy++].name = rest(&line);
        } else if (!strcmp(kind, "privilege") && dev.n_privilege < DEVICE_MAX) {
            dev.privilege[dev.n_privilege].id = next_word(&line);
            dev.privilege[dev.n_privilege++].privacy = next_word(&line);
        } else if (!strcmp(kind, "package") && dev.n_package < DEVICE_MAX) {
            dev.package[dev.n_package].id = next_word(&line);
            char *preloaded = next_word(&line), *requestable = next_word(&line);
            dev.package[dev.n_package].preloaded = atoi(preloaded);
            dev.package[dev.n_package++].requestable = atoi(requestable);
            free(preloaded);
            free(requestable);
        } else if (!strcmp(kind, "app") && dev.n_app < DEVICE_MAX) {
            dev.app[dev.n_app].id = next_word(&line);
            dev.app[dev.n_app++].package = next_word(&line);
        } else if (!strcmp(kind, "uses") && dev.n_uses < DEVICE_MAX) {
            dev.uses[dev.n_uses].package = next_word(&line);
            dev.uses[dev.n_uses++].privilege = next_word(&line);
        } else if (!strcmp(kind, "policy") && dev.n_policy < DEVICE_MAX * 4) {
            dev.policy[dev.n_policy].app = next_word(&line);
            dev.policy[dev.n_policy].privilege = next_word(&line);
            dev.policy[dev.n_policy++].level = rest(&line);
        }
    }
    fclose(file);
    return 0;
}

int device_package(const char *pkgid)
{
    for (int i = 0; i < dev.n_package; i++)
        if (!strcmp(dev.package[i].id, pkgid))
            return i;
    return -1;
}

const char *device_privacy_of(const char *privilege)
{
    for (int i = 0; i < dev.n_privilege; i++)
        if (!strcmp(dev.privilege[i].id, privilege))
            return dev.privilege[i].privacy;
    return NULL;
}

int device_uses(const char *pkgid, const char *privilege)
{
    for (int i = 0; i < dev.n_uses; i++)
        if (!strcmp(dev.uses[i].package, pkgid) && !strcmp(dev.uses[i].privilege, privilege))
            return 1;
    return 0;
}
