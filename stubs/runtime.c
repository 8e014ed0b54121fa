/* Stand-in for Windows naming a process after its exe file: built into bin/ExecuteManager, the
   Mono runtime under the program's name. Mono names another process after its executable file
   and starts a managed program in its own executable file. This host runs ExecuteManager.exe
   itself, so that the program is named ExecuteManager, and hands any other program (the updater
   that it starts) to the runtime's own file, so that the updater is not taken for a second
   instance. */
#define _GNU_SOURCE
#include <string.h>
#include <unistd.h>

int mono_main(int argc, char *argv[]);

int main(int argc, char *argv[])
{
	if (argc > 1 && strcmp(basename(argv[1]), "ExecuteManager.exe") == 0)
		return mono_main(argc, argv);
	argv[0] = "/usr/bin/mono-sgen";
	execv(argv[0], argv);
	return 127;
}
