/* Stand-in for CreateProcess in coredll, the Pocket PC's core library, as src/Util.cs declares it.
   It starts no process: it writes the image and command line to standard error and reports that
   the process started (nonzero). Built by ChordGuru.csproj into libcoredll.Dll.so. */
#include <stdio.h>

int CreateProcess(const char *imageName, const char *cmdLine, void *processAttributes,
	void *threadAttributes, int inheritsHandle, int creationFlags, void *environment,
	void *currentDir, unsigned char *bArray, void *processInfo)
{
	fprintf(stderr, "CreateProcess: %s %s\n", imageName, cmdLine);
	fflush(stderr);
	return 1;
}
