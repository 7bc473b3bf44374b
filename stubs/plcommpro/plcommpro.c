/* Stand-in for ZKTeco's plcommpro.dll and the C3 access-control panel behind it, so that
 * ZKC3Connector runs and is tested without the device. Written from the connector's calls;
 * it is not ZKTeco's code.
 *
 * The panel answers at 127.0.0.1 only. Its memory is the folder named by PLCOMMPRO_DIR
 * (default: "panel" in the working directory): a file per table, a record a line in the form
 * SetDeviceData takes (Name=Value fields separated by tabs), and "params" for its parameters.
 * A card swiped at the panel is a line "CardNo,DoorID" appended to the file "swipes" there. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <sys/stat.h>

#define MAX_FIELDS 40
#define MAX_HANDLES 64
#define ERR_NOT_CONNECTED -1
#define ERR_NOT_REACHED -2
#define ERR_BAD_PARAMETER -3
#define ERR_UNKNOWN_TABLE -4
#define ERR_BUFFER_TOO_SMALL -5

typedef struct { char name[32]; char value[64]; } Field;
typedef struct { int count; Field fields[MAX_FIELDS]; } Record;
typedef struct { int count; Record *records; } Table;
typedef struct { const char *name; const char *fields; const char *keys; } Schema;

static const Schema schemas[] = {
    { "user", "CardNo,Pin,Password,Group,StartTime,EndTime", "Pin" },
    { "userauthorize", "Pin,AuthorizeTimezoneId,AuthorizeDoorId", "Pin,AuthorizeTimezoneId,AuthorizeDoorId" },
    { "timezone", "TimezoneId,SunTime1,SunTime2,SunTime3,MonTime1,MonTime2,MonTime3,TueTime1,TueTime2,TueTime3,"
      "WedTime1,WedTime2,WedTime3,ThuTime1,ThuTime2,ThuTime3,FriTime1,FriTime2,FriTime3,SatTime1,SatTime2,SatTime3,"
      "Hol1Time1,Hol1Time2,Hol1Time3,Hol2Time1,Hol2Time2,Hol2Time3,Hol3Time1,Hol3Time2,Hol3Time3", "TimezoneId" },
    { "holiday", "Holiday,HolidayType,Loop", "Holiday" },
    { "transaction", "Cardno,Pin,Verified,DoorID,EventType,InOutState,Time_second", "" },
};

static char *panels[MAX_HANDLES];
static int last_error;

static const char *panel(void *h)
{
    intptr_t i = (intptr_t)h;
    return i > 0 && i < MAX_HANDLES ? panels[i] : NULL;
}

static const Schema *schema(const char *table)
{
    for (size_t i = 0; i < sizeof schemas / sizeof schemas[0]; i++)
        if (strcmp(schemas[i].name, table) == 0)
            return &schemas[i];
    return NULL;
}

/* The panel of handle h and the layout of its table; 0, or the error code to return. */
static int lookup(void *h, const char *table, const char **dir, const Schema **s)
{
    *dir = panel(h);
    *s = schema(table);
    return !*dir ? ERR_NOT_CONNECTED : !*s ? ERR_UNKNOWN_TABLE : 0;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\r' || *s == '\n')
        s++;
    size_t n = strlen(s);
    while (n > 0 && (s[n - 1] == ' ' || s[n - 1] == '\r' || s[n - 1] == '\n'))
        s[--n] = '\0';
    return s;
}

static const char *get(const Record *r, const char *name)
{
    for (int i = 0; i < r->count; i++)
        if (strcmp(r->fields[i].name, name) == 0)
            return r->fields[i].value;
    return NULL;
}

static void set(Record *r, const char *name, const char *value)
{
    int i = 0;
    while (i < r->count && strcmp(r->fields[i].name, name) != 0)
        i++;
    if (i == MAX_FIELDS)
        return;
    if (i == r->count)
        snprintf(r->fields[r->count++].name, sizeof r->fields[i].name, "%s", name);
    snprintf(r->fields[i].value, sizeof r->fields[i].value, "%s", value);
}

/* Reads "Name=Value" items separated by any of seps; the number of fields, or -1 for an item with no '='. */
static int parse(const char *text, const char *seps, Record *r)
{
    char *copy = strdup(text ? text : ""), *save = NULL;
    r->count = 0;
    for (char *item = strtok_r(copy, seps, &save); item; item = strtok_r(NULL, seps, &save)) {
        char *eq = strchr(item, '=');
        if (!eq) {
            if (*trim(item) == '\0')
                continue;
            free(copy);
            return -1;
        }
        *eq = '\0';
        set(r, trim(item), trim(eq + 1));
    }
    free(copy);
    return r->count;
}

static int matches(const Record *r, const Record *conditions)
{
    for (int i = 0; i < conditions->count; i++) {
        const char *value = get(r, conditions->fields[i].name);
        if (strcmp(value ? value : "", conditions->fields[i].value) != 0)
            return 0;
    }
    return 1;
}

/* Splits a comma-separated list of field names; their number. */
static int names(const char *list, char out[][32])
{
    char *copy = strdup(list), *save = NULL;
    int n = 0;
    for (char *name = strtok_r(copy, ",", &save); name && n < MAX_FIELDS; name = strtok_r(NULL, ",", &save))
        snprintf(out[n++], 32, "%s", trim(name));
    free(copy);
    return n;
}

static FILE *open_file(const char *dir, const char *name, const char *mode)
{
    char path[4096];
    snprintf(path, sizeof path, "%s/%s", dir, name);
    return fopen(path, mode);
}

static void add(Table *t, const Record *r)
{
    if (t->count % 64 == 0)
        t->records = realloc(t->records, (t->count + 64) * sizeof(Record));
    t->records[t->count++] = *r;
}

static Table load(const char *dir, const char *name)
{
    Table t = { 0, NULL };
    char line[8192];
    Record r;
    FILE *f = open_file(dir, name, "r");
    while (f && fgets(line, sizeof line, f))
        if (parse(line, "\t\r\n", &r) > 0)
            add(&t, &r);
    if (f)
        fclose(f);
    return t;
}

static void store(const char *dir, const char *name, Table *t)
{
    FILE *f = open_file(dir, name, "w");
    for (int i = 0; f && i < t->count; i++)
        for (int j = 0; j < t->records[i].count; j++)
            fprintf(f, "%s=%s%s", t->records[i].fields[j].name, t->records[i].fields[j].value,
                j + 1 < t->records[i].count ? "\t" : "\n");
    if (f)
        fclose(f);
    free(t->records);
}

/* The panel's clock as its tables keep it: seconds in months of 31 days from 2000. */
static long panel_time(const struct tm *tm)
{
    return ((long)(tm->tm_year - 100) * 12 * 31 + tm->tm_mon * 31 + tm->tm_mday - 1) * 86400L
        + tm->tm_hour * 3600 + tm->tm_min * 60 + tm->tm_sec;
}

static void log_event(const char *dir, const char *card, const char *pin, int door, int eventType, int verified,
    const struct tm *tm)
{
    FILE *f = open_file(dir, "transaction", "a");
    if (!f)
        return;
    fprintf(f, "Cardno=%s\tPin=%s\tVerified=%d\tDoorID=%d\tEventType=%d\tInOutState=0\tTime_second=%ld\n",
        card, pin, verified, door, eventType, panel_time(tm));
    fclose(f);
}

static void now(struct tm *tm)
{
    time_t t = time(NULL);
    localtime_r(&t, tm);
}

void *Connect(const char *parameters)
{
    Record r;
    const char *ip = parse(parameters, ",", &r) > 0 ? get(&r, "ipaddress") : NULL;
    const char *dir = getenv("PLCOMMPRO_DIR");
    if (!ip || strcmp(ip, "127.0.0.1") != 0) {
        last_error = ERR_NOT_REACHED;
        return NULL;
    }
    for (intptr_t i = 1; i < MAX_HANDLES; i++)
        if (!panels[i]) {
            panels[i] = strdup(dir && *dir ? dir : "panel");
            mkdir(panels[i], 0755);
            return (void *)i;
        }
    last_error = ERR_NOT_REACHED;
    return NULL;
}

void Disconnect(void *h)
{
    if (panel(h)) {
        free(panels[(intptr_t)h]);
        panels[(intptr_t)h] = NULL;
    }
}

int PullLastError(void)
{
    return last_error;
}

int SetDeviceData(void *h, const char *table, const char *data, const char *options)
{
    const char *dir;
    const Schema *s;
    char keys[MAX_FIELDS][32];
    Record in;
    int result = lookup(h, table, &dir, &s);
    if (result != 0)
        return result;
    int keyCount = names(s->keys, keys);
    Table t = load(dir, s->name);
    char *copy = strdup(data), *save = NULL;
    for (char *line = strtok_r(copy, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
        if (parse(line, "\t", &in) < 0) {
            result = ERR_BAD_PARAMETER;
            break;
        }
        Record *found = NULL;
        for (int i = 0; keyCount > 0 && !found && i < t.count; i++) {
            int same = 1;
            for (int k = 0; k < keyCount; k++) {
                const char *given = get(&in, keys[k]), *kept = get(&t.records[i], keys[k]);
                same = same && given && kept && strcmp(given, kept) == 0;
            }
            if (same)
                found = &t.records[i];
        }
        if (found)
            for (int i = 0; i < in.count; i++)
                set(found, in.fields[i].name, in.fields[i].value);
        else if (in.count > 0)
            add(&t, &in);
    }
    free(copy);
    if (result == 0)
        store(dir, s->name, &t);
    else
        free(t.records);
    return result;
}

int GetDeviceData(void *h, char *buffer, int size, const char *table, const char *fields, const char *filter,
    const char *options)
{
    const char *dir;
    const Schema *s;
    char wanted[MAX_FIELDS][32];
    Record conditions;
    int result = lookup(h, table, &dir, &s);
    if (result != 0)
        return result;
    if (parse(filter, ",\t", &conditions) < 0)
        return ERR_BAD_PARAMETER;
    int fieldCount = names(strcmp(fields, "*") == 0 ? s->fields : fields, wanted), count = 0;
    Table t = load(dir, s->name);
    size_t length = 0, capacity = (size_t)(t.count + 1) * MAX_FIELDS * 100;
    char *text = malloc(capacity);
    for (int k = 0; k < fieldCount; k++)
        length += sprintf(text + length, "%s%s", wanted[k], k + 1 < fieldCount ? "," : "\r\n");
    for (int i = 0; i < t.count; i++) {
        if (!matches(&t.records[i], &conditions))
            continue;
        for (int k = 0; k < fieldCount; k++) {
            const char *value = get(&t.records[i], wanted[k]);
            length += sprintf(text + length, "%s%s", value ? value : "", k + 1 < fieldCount ? "," : "\r\n");
        }
        count++;
    }
    if (length + 1 > (size_t)size)
        count = ERR_BUFFER_TOO_SMALL;
    else
        memcpy(buffer, text, length + 1);
    free(text);
    free(t.records);
    return count;
}

int DeleteDeviceData(void *h, const char *table, const char *data, const char *options)
{
    const char *dir;
    const Schema *s;
    Record conditions;
    int result = lookup(h, table, &dir, &s);
    if (result != 0)
        return result;
    if (strcmp(data, "*") != 0 && parse(data, ",\t", &conditions) < 0)
        return ERR_BAD_PARAMETER;
    Table t = load(dir, s->name);
    int kept = 0;
    for (int i = 0; i < t.count; i++)
        if (strcmp(data, "*") != 0 && conditions.count > 0 && !matches(&t.records[i], &conditions))
            t.records[kept++] = t.records[i];
    t.count = kept;
    store(dir, s->name, &t);
    return 0;
}

int SetDeviceParam(void *h, const char *items)
{
    const char *dir = panel(h);
    Record given;
    if (!dir)
        return ERR_NOT_CONNECTED;
    if (parse(items, ",", &given) <= 0)
        return ERR_BAD_PARAMETER;
    Table t = load(dir, "params");
    if (t.count == 0)
        add(&t, &(Record){ 0 });
    for (int i = 0; i < given.count; i++)
        set(&t.records[0], given.fields[i].name, given.fields[i].value);
    store(dir, "params", &t);
    return 0;
}

/* Operation 1 (output) with param2 = 1 opens the lock of door param1 for param3 seconds; 3 restarts. */
int ControlDevice(void *h, int operation, int param1, int param2, int param3, int param4, const char *options)
{
    const char *dir = panel(h);
    struct tm tm;
    if (!dir)
        return ERR_NOT_CONNECTED;
    now(&tm);
    if (operation == 1 && param2 == 1 && param1 >= 1 && param1 <= 4)
        log_event(dir, "0", "0", param1, 8, 0, &tm);
    else if (operation == 3)
        log_event(dir, "0", "0", 0, 206, 0, &tm);
    else
        return ERR_BAD_PARAMETER;
    return 0;
}

/* Hands out the cards swiped since the last call, as many as fit, as the panel's live events. */
int GetRTLog(void *h, char *buffer, int size)
{
    const char *dir = panel(h);
    char line[256], event[256], pending[65536] = "";
    int count = 0, length = 0;
    struct tm tm;
    if (!dir)
        return ERR_NOT_CONNECTED;
    FILE *f = open_file(dir, "swipes", "r");
    if (!f)
        return 0;
    now(&tm);
    Table users = load(dir, "user");
    while (fgets(line, sizeof line, f)) {
        char *card = trim(line), *door = strchr(card, ',');
        if (*card == '\0')
            continue;
        if (door) {
            *door = '\0';
            door = trim(door + 1);
        }
        const char *pin = "0";
        for (int i = 0; i < users.count; i++)
            if (get(&users.records[i], "CardNo") && strcmp(get(&users.records[i], "CardNo"), card) == 0)
                pin = get(&users.records[i], "Pin");
        int eventType = strcmp(pin, "0") == 0 ? 27 : 0, n = snprintf(event, sizeof event,
            "%04d-%02d-%02d %02d:%02d:%02d,%s,%s,%s,%d,0,4\r\n", tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_mday,
            tm.tm_hour, tm.tm_min, tm.tm_sec, pin, card, door ? door : "0", eventType);
        if (strlen(pending) > 0 || length + n + 1 > size) {
            snprintf(pending + strlen(pending), sizeof pending - strlen(pending), "%s,%s\n", card, door ? door : "0");
            continue;
        }
        memcpy(buffer + length, event, n + 1);
        length += n;
        count++;
        log_event(dir, card, pin, door ? atoi(door) : 0, eventType, 4, &tm);
    }
    fclose(f);
    free(users.records);
    f = open_file(dir, "swipes", "w");
    if (f) {
        fputs(pending, f);
        fclose(f);
    }
    return count;
}
