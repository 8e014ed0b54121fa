/* Stand-in for Windows' user32.dll (no desktop session is rebuilt here): ExitWindowsEx ends
   nothing. It says on stderr that a logoff was asked for and returns success. */
#include <stdio.h>

int ExitWindowsEx(unsigned int flags, unsigned int reason)
{
	fprintf(stderr, "ExitWindowsEx: logoff asked for, flags 0x%x, reason 0x%x\n", flags, reason);
	return 1;
}
