/* Stand-in for Windows' kernel32.dll under Mono (mapped in App.config): AttachConsole only.
   A program started from a shell here already writes to that shell, so there is nothing to attach. */
int AttachConsole(int procId)
{
    return 1;
}
