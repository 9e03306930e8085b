/*
 * Stand-in for winmm.dll's wave output, for systems that have no winmm (Linux under Mono).
 * It holds the six functions that Module1 calls. Nothing is played: waveOutWrite appends the
 * buffer's 16-bit samples, scaled by the volume last set, as raw 16-bit mono PCM to the file
 * that the environment variable WINMM_STUB_PCM names (nothing when it is unset), and marks the
 * header done at once.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define WHDR_DONE 1
#define WHDR_PREPARED 2

typedef struct wavehdr_tag {
	char *lpData;
	unsigned dwBufferLength;
	unsigned dwBytesRecorded;
	uintptr_t dwUser;
	unsigned dwFlags;
	unsigned dwLoops;
	struct wavehdr_tag *lpNext;
	uintptr_t reserved;
} WAVEHDR;

typedef struct {
	unsigned volume; /* low word: left channel, the one recorded */
} DEVICE;

unsigned waveOutOpen(DEVICE **phwo, unsigned device, const void *format, unsigned callback, unsigned instance, unsigned flags)
{
	*phwo = malloc(sizeof(DEVICE));
	(*phwo)->volume = 0xffff;
	return 0;
}

unsigned waveOutSetVolume(DEVICE *hwo, unsigned volume)
{
	hwo->volume = volume;
	return 0;
}

unsigned waveOutPrepareHeader(DEVICE *hwo, WAVEHDR *hdr, unsigned size)
{
	hdr->dwFlags |= WHDR_PREPARED;
	return 0;
}

unsigned waveOutUnprepareHeader(DEVICE *hwo, WAVEHDR *hdr, unsigned size)
{
	hdr->dwFlags &= ~WHDR_PREPARED;
	return 0;
}

unsigned waveOutWrite(DEVICE *hwo, WAVEHDR *hdr, unsigned size)
{
	const char *path = getenv("WINMM_STUB_PCM");
	FILE *f = path ? fopen(path, "ab") : NULL;
	if (f) {
		const unsigned char *p = (const unsigned char *)hdr->lpData;
		for (unsigned i = 0; i + 1 < hdr->dwBufferLength; i += 2) {
			int16_t s = (int16_t)(p[i] | (p[i + 1] << 8));
			int32_t v = (int32_t)s * (int32_t)(hwo->volume & 0xffff) / 0xffff;
			unsigned char out[2] = { (unsigned char)v, (unsigned char)(v >> 8) };
			fwrite(out, 1, 2, f);
		}
		fclose(f);
	}
	hdr->dwFlags |= WHDR_DONE;
	return 0;
}

unsigned waveOutReset(DEVICE *hwo)
{
	return 0;
}
