/* Stand-in for the device: the device data file (see shared/HOST.md) as the two privacy library
   stand-ins read it. */
#ifndef STUB_DEVICE_H
#define STUB_DEVICE_H

#define DEVICE_MAX 256

struct device {
    char path[4096];
    int n_privacy, n_privilege, n_package, n_app, n_uses, n_policy;
    struct { char *id, *name; } privacy[DEVICE_MAX];
    struct { char *id, *privacy; } privilege[DEVICE_MAX];
    struct { char *id; int preloaded, requestable; } package[DEVICE_MAX];
    struct { char *id, *package; } app[DEVICE_MAX];
    struct { char *package, *privilege; } uses[DEVICE_MAX];
    struct { char *app, *privilege, *level; } policy[DEVICE_MAX * 4];
};

extern struct device dev;

/* Loads the file that TIZEN_DEVICE_DATA names, else device.txt beside this library; again only
   when that path changes, so policy levels last for the run. Returns 0, or -1 when unreadable. */
int device_load(void);
int device_package(const char *pkgid);
const char *device_privacy_of(const char *privilege);
int device_uses(const char *pkgid, const char *privilege);

#endif
