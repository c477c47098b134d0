/*
 * Stand-in for the two Windows user32.dll calls the form makes to drag its borderless window
 * (ReleaseCapture, then SendMessage(WM_NCLBUTTONDOWN, HTCAPTION)), built as libuser32.so for
 * Mono. Neither does anything: there is no Win32 window manager under Mono, so the window simply
 * is not dragged, but the call no longer fails with DllNotFoundException.
 *
 *   int ReleaseCapture(void)                                  -> 1 (Win32 TRUE, "succeeded")
 *   int SendMessage(void *hwnd, int msg, int wParam, int lParam) -> 0 ("message not processed")
 */

int ReleaseCapture(void)
{
    return 1;
}

int SendMessage(void *hwnd, int msg, int wParam, int lParam)
{
    (void)hwnd;
    (void)msg;
    (void)wParam;
    (void)lParam;
    return 0;
}
