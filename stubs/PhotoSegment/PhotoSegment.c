/*
 * Stand-in for the segmentation library PhotoSegment.dll, which can't be had.
 *
 * PhotoSegment_DLLentry(imgFile, xmlFile) decodes the scan with libgdiplus (the GDI+ that Mono's
 * System.Drawing already loads), finds each photo as a region that stands out from the page's
 * light background, and writes the XML that FullPageView.LoadSelectionFromXML reads: one
 * RECTANGLE per photo (top-left corner, side lengths and tilt about that corner, in image pixels
 * and degrees, clockwise positive) in reading order, and one EDGE per side of each photo.
 * Returns 0 on success, 1 when the scan can't be read, 2 when the XML can't be written and 3 when
 * memory runs out.
 *
 * Built by src/PicFind/PicFind.csproj to libPhotoSegment.so beside PicFind.exe.
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* The few entries of the GDI+ flat API that are used, as libgdiplus exports them. */
typedef struct { uint32_t GdiplusVersion; void *DebugEventCallback; int SuppressBackgroundThread; int SuppressExternalCodecs; } GdiplusStartupInput;
typedef struct { void *NotificationHook; void *NotificationUnhook; } GdiplusStartupOutput;
typedef struct { int32_t X, Y, Width, Height; } GpRect;
/* libgdiplus fills fields of its own after the six of GDI+, so room is left for them. */
typedef struct { uint32_t Width, Height; int32_t Stride; int32_t PixelFormat; uint8_t *Scan0; uintptr_t Reserved; uint8_t Private[256]; } BitmapData;

extern int GdiplusStartup(uintptr_t *token, const GdiplusStartupInput *input, GdiplusStartupOutput *output);
extern int GdipCreateBitmapFromFile(const uint16_t *filename, void **bitmap);
extern int GdipGetImageWidth(void *image, uint32_t *width);
extern int GdipGetImageHeight(void *image, uint32_t *height);
extern int GdipBitmapLockBits(void *bitmap, const GpRect *rect, uint32_t flags, int32_t format, BitmapData *data);
extern int GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
extern int GdipDisposeImage(void *image);

#define IMAGE_LOCK_MODE_READ 1
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A

/* A region smaller than this share of the page is a speck, not a photo. */
#define MIN_PHOTO_SHARE 0.002
/* A pixel darker than this share of the page's white, or this colourful, is part of a photo. */
#define DARKER_THAN_PAGE 0.85
#define COLOURFUL 40

typedef struct { float x, y; } Point2;

typedef struct {
    double x, y, width, height, angle; /* angle in degrees, clockwise about (x, y) */
    double top;                        /* the highest point, for the reading order */
    double left;
} Photo;

typedef struct { Point2 *points; size_t count, capacity; } PointList;

static int push_point(PointList *list, float x, float y)
{
    if (list->count == list->capacity) {
        size_t capacity = list->capacity ? list->capacity * 2 : 1024;
        Point2 *points = realloc(list->points, capacity * sizeof(Point2));
        if (!points)
            return 0;
        list->points = points;
        list->capacity = capacity;
    }
    list->points[list->count].x = x;
    list->points[list->count].y = y;
    list->count++;
    return 1;
}

/* UTF-8 to the UTF-16 file name that GDI+ takes. */
static uint16_t *utf16_from_utf8(const char *text)
{
    size_t length = strlen(text);
    uint16_t *wide = malloc((length + 1) * 2 * sizeof(uint16_t));
    size_t n = 0;
    const unsigned char *s = (const unsigned char *)text;
    if (!wide)
        return NULL;
    while (*s) {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more)
            c &= 0x3F >> more;
        while (more-- > 0 && (*s & 0xC0) == 0x80)
            c = (c << 6) | (*s++ & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            wide[n++] = (uint16_t)(0xD800 + (c >> 10));
            wide[n++] = (uint16_t)(0xDC00 + (c & 0x3FF));
        } else {
            wide[n++] = (uint16_t)c;
        }
    }
    wide[n] = 0;
    return wide;
}

/* One mask byte per pixel: 1 where the pixel stands out from the page. */
static uint8_t *load_foreground(const char *imgFile, int *width, int *height)
{
    static uintptr_t token;
    GdiplusStartupInput input = { 1, NULL, 0, 0 };
    GdiplusStartupOutput output;
    void *bitmap = NULL;
    BitmapData data;
    GpRect rect;
    uint32_t w = 0, h = 0;
    uint16_t *wideName;
    uint8_t *mask = NULL;
    int histogram[256] = { 0 };

    if (!token)
        GdiplusStartup(&token, &input, &output);

    wideName = utf16_from_utf8(imgFile);
    if (!wideName)
        return NULL;
    if (GdipCreateBitmapFromFile(wideName, &bitmap) != 0 || !bitmap) {
        free(wideName);
        return NULL;
    }
    free(wideName);

    GdipGetImageWidth(bitmap, &w);
    GdipGetImageHeight(bitmap, &h);
    rect.X = 0;
    rect.Y = 0;
    rect.Width = (int32_t)w;
    rect.Height = (int32_t)h;
    memset(&data, 0, sizeof(data));
    if (w == 0 || h == 0 || GdipBitmapLockBits(bitmap, &rect, IMAGE_LOCK_MODE_READ, PIXEL_FORMAT_32BPP_ARGB, &data) != 0) {
        GdipDisposeImage(bitmap);
        return NULL;
    }

    mask = malloc((size_t)w * h);
    if (mask) {
        /* The page's white is the luminance that all but the brightest 2% of pixels stay under. */
        uint32_t x, y;
        size_t seen = 0;
        int white = 255;
        for (y = 0; y < h; y++) {
            const uint8_t *row = data.Scan0 + (size_t)y * data.Stride;
            for (x = 0; x < w; x++) {
                const uint8_t *p = row + 4 * x; /* B, G, R, A */
                int luminance = (p[2] * 299 + p[1] * 587 + p[0] * 114) / 1000;
                histogram[luminance]++;
                mask[(size_t)y * w + x] = (uint8_t)luminance;
            }
        }
        for (white = 255; white > 0; white--) {
            seen += histogram[white];
            if (seen >= (size_t)w * h / 50)
                break;
        }
        for (y = 0; y < h; y++) {
            const uint8_t *row = data.Scan0 + (size_t)y * data.Stride;
            for (x = 0; x < w; x++) {
                const uint8_t *p = row + 4 * x;
                int high = p[0] > p[1] ? (p[0] > p[2] ? p[0] : p[2]) : (p[1] > p[2] ? p[1] : p[2]);
                int low = p[0] < p[1] ? (p[0] < p[2] ? p[0] : p[2]) : (p[1] < p[2] ? p[1] : p[2]);
                size_t i = (size_t)y * w + x;
                mask[i] = (mask[i] < white * DARKER_THAN_PAGE || high - low > COLOURFUL) ? 1 : 0;
            }
        }
    }

    GdipBitmapUnlockBits(bitmap, &data);
    GdipDisposeImage(bitmap);
    *width = (int)w;
    *height = (int)h;
    return mask;
}

/* The area of the box around the points, turned by -angle. */
static double box_area(const PointList *outline, double angle, double box[4])
{
    double c = cos(angle * M_PI / 180), s = sin(angle * M_PI / 180);
    double uMin = 1e30, uMax = -1e30, vMin = 1e30, vMax = -1e30;
    size_t i;
    for (i = 0; i < outline->count; i++) {
        double u = outline->points[i].x * c + outline->points[i].y * s;
        double v = -outline->points[i].x * s + outline->points[i].y * c;
        if (u < uMin) uMin = u;
        if (u > uMax) uMax = u;
        if (v < vMin) vMin = v;
        if (v > vMax) vMax = v;
    }
    /* The points are pixel centres: the box reaches half a pixel further. */
    box[0] = uMin - 0.5;
    box[1] = uMax + 0.5;
    box[2] = vMin - 0.5;
    box[3] = vMax + 0.5;
    return (box[1] - box[0]) * (box[3] - box[2]);
}

/* The photo is the smallest box around its outline; an upright one keeps angle 0. */
static Photo fit_photo(const PointList *outline)
{
    double box[4], best = 1e300, bestAngle = 0, angle, step;
    Photo photo;
    double c, s;

    for (angle = -45; angle < 45; angle += 0.5) {
        double area = box_area(outline, angle, box);
        if (area < best) {
            best = area;
            bestAngle = angle;
        }
    }
    for (step = -0.5, angle = bestAngle; step <= 0.5; step += 0.01) {
        double area = box_area(outline, angle + step, box);
        if (area < best) {
            best = area;
            bestAngle = angle + step;
        }
    }
    if (box_area(outline, 0, box) <= best * 1.001)
        bestAngle = 0;
    box_area(outline, bestAngle, box);

    c = cos(bestAngle * M_PI / 180);
    s = sin(bestAngle * M_PI / 180);
    photo.angle = bestAngle;
    photo.x = box[0] * c - box[2] * s;
    photo.y = box[0] * s + box[2] * c;
    photo.width = box[1] - box[0];
    photo.height = box[3] - box[2];
    photo.top = photo.y + (s < 0 ? photo.width * s : 0);
    photo.left = photo.x - (s > 0 ? photo.height * s : 0);
    return photo;
}

/* Each region of 8-connected photo pixels that is no speck becomes a photo. */
static int find_photos(uint8_t *mask, int width, int height, Photo **photos, int *count)
{
    size_t pixels = (size_t)width * height, capacity = 0;
    size_t *stack = malloc(pixels * sizeof(size_t));
    PointList outline = { NULL, 0, 0 };
    size_t start;

    *photos = NULL;
    *count = 0;
    if (!stack)
        return 0;

    for (start = 0; start < pixels; start++) {
        size_t top = 0, area = 0;
        if (mask[start] != 1)
            continue;
        mask[start] = 2;
        stack[top++] = start;
        outline.count = 0;
        while (top > 0) {
            size_t i = stack[--top];
            int x = (int)(i % width), y = (int)(i / width), dx, dy, edge = 0;
            area++;
            for (dy = -1; dy <= 1; dy++) {
                for (dx = -1; dx <= 1; dx++) {
                    int nx = x + dx, ny = y + dy;
                    size_t n;
                    if (nx < 0 || ny < 0 || nx >= width || ny >= height) {
                        edge = 1;
                        continue;
                    }
                    n = (size_t)ny * width + nx;
                    if (mask[n] == 0)
                        edge = 1;
                    else if (mask[n] == 1) {
                        mask[n] = 2;
                        stack[top++] = n;
                    }
                }
            }
            if (edge && !push_point(&outline, x + 0.5f, y + 0.5f)) {
                free(stack);
                free(outline.points);
                return 0;
            }
        }
        if (area >= pixels * MIN_PHOTO_SHARE) {
            if ((size_t)*count == capacity) {
                Photo *grown;
                capacity = capacity ? capacity * 2 : 8;
                grown = realloc(*photos, capacity * sizeof(Photo));
                if (!grown) {
                    free(stack);
                    free(outline.points);
                    return 0;
                }
                *photos = grown;
            }
            (*photos)[(*count)++] = fit_photo(&outline);
        }
    }
    free(stack);
    free(outline.points);
    return 1;
}

/* Reading order: top to bottom, then left to right. */
static int compare_photos(const void *a, const void *b)
{
    const Photo *p = a, *q = b;
    if (p->top != q->top)
        return p->top < q->top ? -1 : 1;
    return p->left < q->left ? -1 : p->left > q->left;
}

/* A number with a dot, whatever the process's locale. */
static const char *decimal(double value, char *text)
{
    char *comma;
    snprintf(text, 32, "%.4f", value);
    if ((comma = strchr(text, ',')) != NULL)
        *comma = '.';
    return text;
}

/* PROJECTION 0: x = SLOPE * y + INTERCEPT, from START to END in y; 1: y = SLOPE * x + INTERCEPT. */
static void write_edge(FILE *xml, int vertical, double x0, double y0, double x1, double y1)
{
    double slope = vertical ? (x1 - x0) / (y1 - y0) : (y1 - y0) / (x1 - x0);
    double intercept = vertical ? x0 - slope * y0 : y0 - slope * x0;
    double from = vertical ? y0 : x0, to = vertical ? y1 : x1;
    char a[32], b[32];
    fprintf(xml, "  <EDGE>\n    <PROJECTION>%d</PROJECTION>\n    <SLOPE>%s</SLOPE>\n    <INTERCEPT>%s</INTERCEPT>\n"
                 "    <START>%ld</START>\n    <END>%ld</END>\n  </EDGE>\n",
            vertical ? 0 : 1, decimal(slope, a), decimal(intercept, b), lround(from < to ? from : to), lround(from < to ? to : from));
}

int PhotoSegment_DLLentry(const char *imgFile, const char *xmlFile)
{
    int width, height, count, i;
    Photo *photos;
    FILE *xml;
    uint8_t *mask = load_foreground(imgFile, &width, &height);

    if (!mask)
        return 1;
    if (!find_photos(mask, width, height, &photos, &count)) {
        free(mask);
        return 3;
    }
    free(mask);
    qsort(photos, count, sizeof(Photo), compare_photos);

    xml = fopen(xmlFile, "w");
    if (!xml) {
        free(photos);
        return 2;
    }
    fprintf(xml, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<PHOTOSEGMENT>\n");
    for (i = 0; i < count; i++) {
        char angle[32];
        fprintf(xml, "  <RECTANGLE>\n    <TOPLEFTX>%ld</TOPLEFTX>\n    <TOPLEFTY>%ld</TOPLEFTY>\n    <WIDTH>%ld</WIDTH>\n"
                     "    <HEIGHT>%ld</HEIGHT>\n    <ANGLE>%s</ANGLE>\n  </RECTANGLE>\n",
                lround(photos[i].x), lround(photos[i].y), lround(photos[i].width), lround(photos[i].height), decimal(photos[i].angle, angle));
    }
    for (i = 0; i < count; i++) {
        const Photo *p = &photos[i];
        double c = cos(p->angle * M_PI / 180), s = sin(p->angle * M_PI / 180);
        double rightX = p->x + p->width * c, rightY = p->y + p->width * s;
        double downX = -p->height * s, downY = p->height * c;
        write_edge(xml, 1, p->x, p->y, p->x + downX, p->y + downY);               /* left */
        write_edge(xml, 1, rightX, rightY, rightX + downX, rightY + downY);       /* right */
        write_edge(xml, 0, p->x, p->y, rightX, rightY);                           /* top */
        write_edge(xml, 0, p->x + downX, p->y + downY, rightX + downX, rightY + downY); /* bottom */
    }
    fprintf(xml, "</PHOTOSEGMENT>\n");
    free(photos);
    return fclose(xml) == 0 ? 0 : 2;
}
