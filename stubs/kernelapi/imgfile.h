/*
 * imgfile.h - part of the stand-in for the closed kernelapi engine, built for this project's
 * tests and example: image file formats and open image files (HIMGFILE).
 */
#ifndef KAPI_IMGFILE_H
#define KAPI_IMGFILE_H

#include "page.h"

/* C# ArgTypes.IMF_FORMAT: the formats the stand-in reads and writes; FF_ALL_INPUT asks for the
   extensions of every format. */
enum { FF_TIF = 0, FF_TIF_LZW = 1, FF_TIF_G4 = 2, FF_BMP = 3, FF_PNG = 4, FF_JPG = 5, FF_PNM = 6, FF_COUNT = 7,
       FF_ALL_INPUT = 46 };
/* C# ArgTypes.FILEOPENMODE. */
enum { IMGF_READ = 0, IMGF_RDWR = 1, IMGF_REWRITE = 2 };

/* The number of pages of encoded image data (0: not an image) and page n of it, normalized. */
int kapi_data_page_count(const unsigned char *data, size_t size);
PIX *kapi_data_page(const unsigned char *data, size_t size, int n);
int kapi_format_matches_data(int format, const unsigned char *data, size_t size);
/* Page n (IMGF_NEXTPAGE -1: the next) of an open image file, and the file's encoded data. */
RECERR kapi_imgfile_page(void *h, int n, PIX **pix, const char *func);
RECERR kapi_imgfile_stream(void *h, int n, unsigned char **data, size_t *size);

#endif /* KAPI_IMGFILE_H */
