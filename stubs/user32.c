/* Stand-in for the two user32.dll calls that drag the window by its header. Built off Windows
   into libuser32.so beside the program, where Mono looks for user32.dll. Both do nothing and
   report success. */
int ReleaseCapture(void) { return 1; }
void *SendMessage(void *window, int message, int wparam, int lparam) { return 0; }
