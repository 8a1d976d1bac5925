/* Stand-in for the VoidAR SDK's native plugin (libVoidAR-Plugin.so, the exports its Android path calls): it keeps
   the state it is given and answers plainly: the camera opens, no target is ever found, matrices are identity,
   frame and video sizes are zero. The app key is a licence check: it is always refused and no key is made. */
#include <string.h>

#define MAX_TARGETS 64
#define NAME_LEN 512

/* video player states reported by _videoGetStatus */
enum { VIDEO_IDLE = 0, VIDEO_READY = 1, VIDEO_PLAYING = 2, VIDEO_PAUSED = 3 };

static int library_type = -1, track_max, extension_tracking, matching, markerless_tracking;
static int camera_index = -1, camera_open, capturing;
static char targets[MAX_TARGETS][NAME_LEN];
static int target_count;
static char video_url[NAME_LEN];
static int video_status = VIDEO_IDLE;
static float video_position;
static int record_width, record_height, record_rate, record_texture, recording, recorded_frames;
static char record_file[NAME_LEN];

static void copy_name(char *to, const char *from) { strncpy(to, from ? from : "", NAME_LEN - 1); to[NAME_LEN - 1] = 0; }

static int find_target(const char *name)
{
    for (int i = 0; i < target_count; i++) if (name && strcmp(targets[i], name) == 0) return i;
    return -1;
}

static int add_target(const char *name)
{
    if (find_target(name) >= 0) return 1;
    if (target_count == MAX_TARGETS) return 0;
    copy_name(targets[target_count++], name);
    return 1;
}

/* ----- library and targets ----- */
void _initLibrary(int type, int trackmax) { library_type = type; track_max = trackmax; }
int _useExtensionTracking(int use) { extension_tracking = use; return 1; }
void _unloadResource(void) { target_count = 0; library_type = -1; matching = 0; markerless_tracking = 0; }
void _setAPPKey(const char *appkey, int *result) { (void)appkey; *result = 0; }
void _setUser(const char *accessKey, const char *secretKey, int useCloud) { (void)accessKey; (void)secretKey; (void)useCloud; }
int _addTarget(const char *path, const unsigned char *data, int width, int height) { (void)data; (void)width; (void)height; return add_target(path); }
int _addBinaryTarget(const char *path, const unsigned char *data, int size) { (void)data; (void)size; return add_target(path); }
int _finishAddTarget(void) { return 1; }
void _saveImageTargetDescriptor(const char *path) { (void)path; }

int _removeImageTarget(const char *targetName)
{
    int i = find_target(targetName);
    if (i < 0) return 0;
    memmove(targets[i], targets[i + 1], (size_t)(target_count - i - 1) * NAME_LEN);
    target_count--;
    return 1;
}

/* ----- camera and tracking ----- */
void _openCamera(int cameraIndex, int *opened) { camera_index = cameraIndex; camera_open = 1; *opened = 1; }
void _closeCamera(void) { camera_open = 0; capturing = 0; }
void _startCapture(void) { capturing = camera_open; }
void _stopCapture(void) { capturing = 0; }
void _match(void) { matching = 1; }
void _reset(void) { matching = 0; markerless_tracking = 0; }
void _startMarkerlessTracking(int *errorCode) { markerless_tracking = 1; *errorCode = 0; }
void _resetMarkerless(int *errorCode) { markerless_tracking = 0; *errorCode = 0; }
void _getTrackStatus(int *status) { status[0] = 0; }

/* fovx in radians (0.8 rad, about 46 degrees); the background quad is not rescaled */
void _getFOV(int width, int height, float *fovx, float *scalex, float *scaley)
{
    (void)width; (void)height;
    *fovx = 0.8f; *scalex = 1.0f; *scaley = 1.0f;
}

void _initBGTexture(int *textureY, int *textureCbCr, int *width, int *height)
{
    *textureY = 0; *textureCbCr = 0; *width = 0; *height = 0;
}

/* no frame (flip -1), no target (count 0, empty key list); the first pose block is identity */
void _getMatchResult(void *frame, int *width, int *height, int *flip, double *matrix, unsigned char *markers, int *mainMarker, int *scores)
{
    (void)frame; (void)scores;
    *width = 0; *height = 0; *flip = -1; *mainMarker = 0;
    markers[0] = 0;
    for (int i = 0; i < 16; i++) matrix[i] = (i % 5 == 0) ? 1.0 : 0.0;
}

/* ----- video player ----- */
void _videoSetVideoURL(const char *path) { copy_name(video_url, path); video_status = VIDEO_READY; video_position = 0; }
void _videoPlay(void) { if (video_url[0]) video_status = VIDEO_PLAYING; }
void _videoPause(void) { if (video_status == VIDEO_PLAYING) video_status = VIDEO_PAUSED; }
void _vedioSeekTo(float pos) { video_position = pos; }
void _videoOnExit(void) { video_url[0] = 0; video_status = VIDEO_IDLE; video_position = 0; }
int _videoGetStatus(void) { return video_status; }
int _videoGetVideoWidth(void) { return 0; }
int _videoGetVideoHeight(void) { return 0; }
int _videoUpdateVideoTexture(int nativeTextureID) { (void)nativeTextureID; return 0; }

/* ----- screen recording ----- */
void _initCapturing(int width, int height, int rate, int textureId) { record_width = width; record_height = height; record_rate = rate; record_texture = textureId; }
void _startCapturing(const char *name) { copy_name(record_file, name); recording = 1; recorded_frames = 0; }
void _stopCapturing(void) { recording = 0; }
void _captureFrame(int textureID) { (void)textureID; if (recording) recorded_frames++; }
