/*
 * Stand-in for Windows' user32.dll, for running the library under Mono on X11 (Linux has no
 * user32.dll). Built into libuser32.so beside the example program, where Mono finds it for
 * [DllImport("user32.dll")]. It holds only the two calls the library makes.
 */
#include <stdint.h>
#include <X11/Xlib.h>

/* The last child of w in stacking order that is mapped and viewable, or 0. */
static Window topmost_viewable_child(Display *display, Window w)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int count, i;
	XWindowAttributes attributes;

	if (!XQueryTree(display, w, &root, &parent, &children, &count))
		return 0;
	for (i = count; i > 0; i--) {
		if (XGetWindowAttributes(display, children[i - 1], &attributes) && attributes.map_state == IsViewable) {
			found = children[i - 1];
			break;
		}
	}
	if (children)
		XFree(children);
	return found;
}

/*
 * The active top-level form. Without a window manager X keeps no focus window, but the topmost
 * viewable child of the root is the frame of the form shown last, and the frame's topmost viewable
 * child is the form's own window: the handle that Mono's Control.FromHandle knows.
 */
void *GetActiveWindow(void)
{
	Display *display = XOpenDisplay(NULL);
	Window frame, form = 0;

	if (!display)
		return 0;
	frame = topmost_viewable_child(display, DefaultRootWindow(display));
	if (frame)
		form = topmost_viewable_child(display, frame);
	XCloseDisplay(display);
	return (void *)(uintptr_t)form;
}

/* Mono's tree view takes no Win32 messages: there is nothing to send them to. */
intptr_t SendMessage(void *hWnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

intptr_t SendMessageW(void *hWnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}
