/*
 * Stand-in for AT2000TraceExporter.dll: AvExportAT2000TraceToCSV(BSTR bin, BSTR csv) reads the
 * trace record that BrariLin's AT2000Trace.ExportToBinFile writes and writes its header and its
 * points as CSV. A BSTR points at UTF-16 characters, with their length in bytes in the four bytes
 * before it. Both paths are Windows paths: a backslash separates folders. A record that holds no
 * trace (a mode that does not export to .bin) gives no CSV.
 *
 * The record (little-endian): short 0, Id char[9], Comment char[41], time as nine shorts (sec,
 * min, hour, day, month 0-11, year - 1900, ...), shorts tExt, Mode, Attenuation, IFOffset,
 * ReferenceOffset, double CenterFrequency, a 200-byte status union, then 501 ushort points.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define HEADER_SIZE 288
#define POINTS 501

/* UTF-16 (surrogate pairs included) to UTF-8, with '\' turned into '/'. */
static void bstr_to_path(const uint16_t *bstr, char *out, size_t size)
{
    uint32_t n = bstr ? ((const uint32_t *)bstr)[-1] / 2 : 0, i;
    size_t o = 0;

    for (i = 0; i < n && o + 4 < size; i++) {
        uint32_t c = bstr[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (bstr[++i] - 0xDC00);
        if (c == '\\')
            c = '/';
        if (c < 0x80)
            out[o++] = (char)c;
        else if (c < 0x800) {
            out[o++] = (char)(0xC0 | c >> 6);
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[o++] = (char)(0xE0 | c >> 12);
            out[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[o++] = (char)(0xF0 | c >> 18);
            out[o++] = (char)(0x80 | (c >> 12 & 0x3F));
            out[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = '\0';
}

static int16_t s16(const unsigned char *p) { return (int16_t)(p[0] | p[1] << 8); }

void AvExportAT2000TraceToCSV(const uint16_t *binPath, const uint16_t *csvPath)
{
    char bin[4096], csv[4096], id[10], comment[42];
    unsigned char rec[HEADER_SIZE + 2 * POINTS];
    double centerFrequency;
    FILE *in, *out;
    size_t got;
    int i;

    bstr_to_path(binPath, bin, sizeof(bin));
    bstr_to_path(csvPath, csv, sizeof(csv));
    if ((in = fopen(bin, "rb")) == NULL)
        return;
    got = fread(rec, 1, sizeof(rec), in);
    fclose(in);
    if (got < sizeof(rec) || (out = fopen(csv, "w")) == NULL)
        return;

    memcpy(id, rec + 2, 9);
    id[9] = '\0';
    memcpy(comment, rec + 11, 41);
    comment[41] = '\0';
    memcpy(&centerFrequency, rec + 80, sizeof(centerFrequency));
    fprintf(out, "\"Identifier\",\"%s\"\n\"Comment\",\"%s\"\n", id, comment);
    fprintf(out, "\"Date\",\"%04d-%02d-%02d\"\n\"Time\",\"%02d:%02d:%02d\"\n",
            s16(rec + 62) + 1900, s16(rec + 60) + 1, s16(rec + 58),
            s16(rec + 56), s16(rec + 54), s16(rec + 52));
    fprintf(out, "\"Mode\",\"%d\"\n\"Attenuator\",\"%d\",\"dB\"\n\"IF Offset\",\"%d\",\"dB\"\n"
            "\"Reference Offset\",\"%d\",\"dB\"\n\"CenterFrequency\",\"%.6g\",\"Mhz\"\n",
            s16(rec + 72), s16(rec + 74), s16(rec + 76), s16(rec + 78), centerFrequency / 1e6);
    fprintf(out, "\"Point\",\"Value\"\n");
    for (i = 0; i < POINTS; i++)
        fprintf(out, "\"%d\",\"%u\"\n", i, (unsigned)(uint16_t)s16(rec + HEADER_SIZE + 2 * i));
    fclose(out);
}
