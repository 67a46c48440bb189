// Stand-in of winmm's MCI (mciSendCommand, mciGetErrorString) answering for a CD-audio device only, written from the callers in src/ and MCI's public documentation.
#include <stdint.h>
#include <string.h>
#include <strings.h>

#define MCI_OPEN                    0x0803
#define MCI_OPEN_TYPE               0x2000
#define MCI_OPEN_TYPE_ID            0x1000
#define MCI_DEVTYPE_CD_AUDIO        516

#define MCIERR_BASE                 256
#define MCIERR_UNRECOGNIZED_COMMAND (MCIERR_BASE + 5)
#define MCIERR_INVALID_DEVICE_NAME  (MCIERR_BASE + 7)
#define MCIERR_MISSING_PARAMETER    (MCIERR_BASE + 17)

typedef struct {
	uintptr_t   dwCallback;
	uint32_t    wDeviceID;
	const char *lpstrDeviceType;
	const char *lpstrElementName;
	const char *lpstrAlias;
} MCI_OPEN_PARMS;

static uint32_t last_device_id;

uint32_t mciSendCommand(uint32_t IDDevice, uint32_t uMsg, uint32_t fdwCommand, MCI_OPEN_PARMS *dwParam)
{
	if (uMsg != MCI_OPEN)
		return MCIERR_UNRECOGNIZED_COMMAND;
	if (!(fdwCommand & MCI_OPEN_TYPE))
		return MCIERR_MISSING_PARAMETER;
	/* MCI_OPEN_TYPE_ID: the device type is the ID itself; otherwise it is the type's name. */
	if (fdwCommand & MCI_OPEN_TYPE_ID
	    ? (uintptr_t)dwParam->lpstrDeviceType != MCI_DEVTYPE_CD_AUDIO
	    : strcasecmp(dwParam->lpstrDeviceType, "cdaudio") != 0)
		return MCIERR_INVALID_DEVICE_NAME;
	dwParam->wDeviceID = ++last_device_id;
	return 0;
}

static const struct { uint32_t code; const char *text; } error_texts[] = {
	{ 0,                           "The specified command was carried out." },
	{ MCIERR_UNRECOGNIZED_COMMAND, "The driver cannot recognize the specified command." },
	{ MCIERR_INVALID_DEVICE_NAME,  "The specified device is not open or is not recognized by MCI." },
	{ MCIERR_MISSING_PARAMETER,    "The specified command requires a parameter. Please supply one." },
};

int mciGetErrorString(uint32_t fdwError, char *lpszErrorText, uint32_t cchErrorText)
{
	if (cchErrorText == 0)
		return 0;
	lpszErrorText[0] = '\0';
	for (size_t i = 0; i < sizeof error_texts / sizeof error_texts[0]; i++) {
		if (error_texts[i].code == fdwError) {
			strncat(lpszErrorText, error_texts[i].text, cchErrorText - 1);
			return 1;
		}
	}
	return 0;
}
