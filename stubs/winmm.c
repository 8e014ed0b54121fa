/* Stand-in for Windows' winmm.dll (no sound device is rebuilt here): PlaySound plays nothing.
   It says on stderr which file it was asked to play and its flags, and returns whether that
   file, a Windows path relative to the working directory, could be opened. */
#include <stdio.h>

int PlaySound(const char *sound, void *module, unsigned int flags)
{
	char path[4096];
	int i;
	FILE *f;

	(void)module;
	snprintf(path, sizeof path, "%s", sound ? sound : "");
	for (i = 0; path[i]; i++)
		if (path[i] == '\\')
			path[i] = '/';
	fprintf(stderr, "PlaySound: %s flags 0x%x\n", path, flags);
	f = fopen(path, "rb");
	if (f == NULL)
		return 0;
	fclose(f);
	return 1;
}
