// Stands in for Windows' kernel32.dll on Linux: only OutputDebugString (called by DorteviaLog), which
// writes the message to standard error, the stand-in for the debugger's output. Built as kernel32.dll.so,
// the first name .NET probes for DllImport("kernel32.dll") on Linux.
#include <stdio.h>

__attribute__((visibility("default"))) void OutputDebugString(const char *message)
{
    fprintf(stderr, "%s\n", message);
}
