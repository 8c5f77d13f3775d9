/* Stand-in for the two Windows functions that FileChoose calls (user32.dll's GetActiveWindow and Comdlg32.dll's
   GetOpenFileName): not Windows. The build compiles it into user32.dll.so and Comdlg32.dll.so beside the program.
   The dialog is a text one: it prints its title and reads the file's path as one line from standard input. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define OFN_FILEMUSTEXIST 0x00001000

/* The layout of OpenDialogFile in FileChoose.cs; strings arrive as UTF-8. */
typedef struct {
    int structSize;
    void *dlgOwner, *instance;
    const char *filter;
    char *customFilter;
    int maxCustFilter, filterIndex;
    char *file;
    int maxFile;
    char *fileTitle;
    int maxFileTitle;
    const char *initialDir, *title;
    int flags;
    short fileOffset, fileExtension;
    const char *defExt;
    void *custData, *hook;
    const char *templateName;
    void *reservedPtr;
    int reservedInt, flagsEx;
} OpenDialogFile;

void *GetActiveWindow(void) { return NULL; }

int GetOpenFileName(OpenDialogFile *ofn)
{
    char path[4096];
    size_t n = 0;
    char c;
    printf("%s: ", ofn->title ? ofn->title : "");
    fflush(stdout);
    /* a byte at a time: the player reads the rest of the same stream */
    while (read(0, &c, 1) == 1 && c != '\n')
        if (n < sizeof path - 1)
            path[n++] = c;
    while (n > 0 && path[n - 1] == '\r')
        n--;
    path[n] = '\0';
    if (!isatty(0)) {   /* a terminal has echoed the answer already */
        printf("%s\n", path);
        fflush(stdout);
    }
    if (n == 0 || ((ofn->flags & OFN_FILEMUSTEXIST) && access(path, F_OK) != 0))
        return 0;
    const char *name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
    snprintf(ofn->file, ofn->maxFile, "%s", path);
    snprintf(ofn->fileTitle, ofn->maxFileTitle, "%s", name);
    return 1;
}
