/* Stand-in for the audio-effects device library, for the tests on Linux only. Built twice:
 *  - as a shared object named MaxxAudioAPOShell64.dll, with the eight WavesFX_* exports that
 *    CalneMex.MaxxAudioManager binds (bool results as int);
 *  - with -DMAXXAUDIO_CONSOLE as the console tool MaxxAudioConsole64.exe, whose "get" prints
 *    "AudioOnOff:<0|1>" and "SoundMode:<n>" of the active preset.
 * Two outputs by five sound modes; each preset has a type and the parameters 20 (volume active),
 * 153 (leveler active) and 26 (leveler select). The active preset and the types are kept in
 * MaxxAudioState.txt beside the binary, so they survive FreeLibrary and are shared with the tool. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define OUTPUTS 2
#define SOUND_MODES 5
#define TYPE_MAXXAUDIO_OFF 0x1

struct state {
    int output;
    int sound_mode;
    unsigned types[OUTPUTS][SOUND_MODES];
};

/* parameters[output][sound mode] = { volume active, leveler active, leveler select } */
static const double parameters[OUTPUTS][SOUND_MODES][3] = {
    { {1, 1, 0}, {0, 1, 1}, {1, 0, 0}, {0, 0, 0}, {1, 1, 1} },
    { {1, 1, 0}, {1, 1, 0}, {1, 1, 0}, {1, 1, 0}, {1, 1, 0} },
};

static struct state current;
static int session_open;

static void state_path(char *path, size_t size)
{
    char self[4096] = "";
#ifdef MAXXAUDIO_CONSOLE
    ssize_t n = readlink("/proc/self/exe", self, sizeof self - 1);
    self[n > 0 ? n : 0] = '\0';
#else
    Dl_info info;
    if (dladdr((void *)state_path, &info) && info.dli_fname)
        snprintf(self, sizeof self, "%s", info.dli_fname);
#endif
    snprintf(path, size, "%s/MaxxAudioState.txt", dirname(self));
}

static void load_state(void)
{
    char path[4096];
    state_path(path, sizeof path);
    memset(&current, 0, sizeof current);
    FILE *f = fopen(path, "r");
    if (!f)
        return;
    if (fscanf(f, "%d %d", &current.output, &current.sound_mode) == 2)
        for (int i = 0; i < OUTPUTS; i++)
            for (int j = 0; j < SOUND_MODES; j++)
                if (fscanf(f, "%u", &current.types[i][j]) != 1)
                    current.types[i][j] = 0;
    fclose(f);
}

static void save_state(void)
{
    char path[4096];
    state_path(path, sizeof path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "%d %d\n", current.output, current.sound_mode);
    for (int i = 0; i < OUTPUTS; i++)
        for (int j = 0; j < SOUND_MODES; j++)
            fprintf(f, "%u%c", current.types[i][j], j == SOUND_MODES - 1 ? '\n' : ' ');
    fclose(f);
}

#ifdef MAXXAUDIO_CONSOLE
int main(int argc, char **argv)
{
    if (argc < 2 || strcmp(argv[1], "get") != 0) {
        fprintf(stderr, "usage: %s get\n", argv[0]);
        return 1;
    }
    load_state();
    int on = (current.types[current.output][current.sound_mode] & TYPE_MAXXAUDIO_OFF) == 0;
    printf("AudioOnOff:%d\r\nSoundMode:%d\r\n", on, current.sound_mode);
    return 0;
}
#else
static int valid(void *wfx)
{
    return session_open && wfx == &current;
}

/* Maps -1 (the current output or sound mode) to the active one; 0 when out of range. */
static int select_preset(int *output, int *sound_mode)
{
    if (*output == -1)
        *output = current.output;
    if (*sound_mode == -1)
        *sound_mode = current.sound_mode;
    return *output >= 0 && *output < OUTPUTS && *sound_mode >= 0 && *sound_mode < SOUND_MODES;
}

void *WavesFX_Initialize(const char *init)
{
    if (init == NULL || strncmp(init, "APORenderGFX", 12) != 0)
        return NULL;
    load_state();
    session_open = 1;
    return &current;
}

int WavesFX_Uninitialize(void *wfx)
{
    if (!valid(wfx))
        return 0;
    session_open = 0;
    return 1;
}

int WavesFX_Preset_GetCount(void *wfx, int *output_count, int *sound_mode_count)
{
    if (!valid(wfx))
        return 0;
    *output_count = OUTPUTS;
    *sound_mode_count = SOUND_MODES;
    return 1;
}

int WavesFX_Preset_GetActive(void *wfx, int *output, int *sound_mode)
{
    if (!valid(wfx))
        return 0;
    *output = current.output;
    *sound_mode = current.sound_mode;
    return 1;
}

int WavesFX_Preset_SetActive(void *wfx, int output, int sound_mode)
{
    if (!valid(wfx) || !select_preset(&output, &sound_mode))
        return 0;
    current.output = output;
    current.sound_mode = sound_mode;
    save_state();
    return 1;
}

int WavesFX_Preset_GetType(void *wfx, int output, int sound_mode, unsigned *type)
{
    if (!valid(wfx) || !select_preset(&output, &sound_mode))
        return 0;
    *type = current.types[output][sound_mode];
    return 1;
}

int WavesFX_Preset_SetType(void *wfx, int output, int sound_mode, unsigned type)
{
    if (!valid(wfx) || !select_preset(&output, &sound_mode))
        return 0;
    current.types[output][sound_mode] = type;
    save_state();
    return 1;
}

int WavesFX_Preset_GetParameter(void *wfx, unsigned parameter, double *value, int output, int sound_mode)
{
    int index = parameter == 20 ? 0 : parameter == 153 ? 1 : parameter == 26 ? 2 : -1;
    if (!valid(wfx) || index < 0 || !select_preset(&output, &sound_mode))
        return 0;
    *value = parameters[output][sound_mode][index];
    return 1;
}
#endif
