/*
 * Stand-in for the vendor's native library AlvirioPosApi.dll and the barcode scanner behind it,
 * so that the SDK's own code runs on Linux. Built by AlvirioPosApi.targets into
 * libAlvirioPosApi.dll.so, the name under which .NET finds DllImport("AlvirioPosApi.dll").
 * Only the four entry points that the SDK calls are here. The scanner is a text file: the name
 * given to OpenMonPrinterW is its path and each line of it is one scan.
 * Results are the values of the C# enum ErrorCode.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

#define ERR_SUCCESS	0
#define ERR_PARAM	-3
#define ERR_HANDLE	-4
#define MAX_OPEN	64

/* What the SDK's NativeBarcodeData reads (sequential layout) */
typedef struct {
	int		Length;
	void	*Data;
	int		Reserved;
} NativeBarcodeData;

typedef int (*NativeBarcodeCallback)(void *pBarcodeData);

/* One open connection: the scanner file and the thread that reads it */
typedef struct {
	int						handle;
	FILE					*file;
	pthread_t				thread;
	int						reading;		/* a thread runs */
	volatile int			running;		/* cleared to stop it */
	NativeBarcodeCallback	callback;
} Connection;

static Connection		connections[MAX_OPEN];
static pthread_mutex_t	lock = PTHREAD_MUTEX_INITIALIZER;

/* The open connection of a handle, or NULL */
static Connection *find(int handle){
	for(int i = 0; i < MAX_OPEN; i++){
		if(connections[i].file != NULL && connections[i].handle == handle){
			return &connections[i];
		}
	}
	return NULL;
}

/* UTF-16 name to UTF-8 path; the caller frees it */
static char *to_utf8(const uint16_t *name){
	size_t n = 0;
	while(name[n]) n++;
	char *out = malloc(n * 3 + 1), *p = out;
	for(size_t i = 0; i < n; i++){
		uint32_t c = name[i];
		if(c >= 0xD800 && c < 0xDC00 && name[i + 1] >= 0xDC00 && name[i + 1] < 0xE000){
			c = 0x10000 + ((c - 0xD800) << 10) + (name[++i] - 0xDC00);
		}
		if(c < 0x80){
			*p++ = c;
		}else if(c < 0x800){
			*p++ = 0xC0 | c >> 6;
			*p++ = 0x80 | (c & 0x3F);
		}else if(c < 0x10000){
			*p++ = 0xE0 | c >> 12;
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		}else{
			*p++ = 0xF0 | c >> 18;
			*p++ = 0x80 | (c >> 12 & 0x3F);
			*p++ = 0x80 | (c >> 6 & 0x3F);
			*p++ = 0x80 | (c & 0x3F);
		}
	}
	*p = 0;
	return out;
}

/*
 * Reads the file from its start and hands on each complete line; at the end of the file it waits
 * for lines appended later. It looks at the stop request only there, so the complete lines already
 * in the file when it is stopped are all handed on.
 */
static void *read_scans(void *arg){
	Connection *c = arg;
	char *line = NULL;
	size_t size = 0;
	rewind(c->file);
	for(;;){
		ssize_t n = getline(&line, &size, c->file);
		if(n > 0 && line[n - 1] == '\n'){
			n--;
			if(n > 0 && line[n - 1] == '\r') n--;
			NativeBarcodeData data = { (int)n, line, 0 };
			c->callback(&data);
			continue;
		}
		if(n > 0){
			fseek(c->file, -n, SEEK_CUR);	/* a line still being written: read it again later */
		}
		clearerr(c->file);
		if(!c->running) break;
		usleep(10000);
	}
	free(line);
	return NULL;
}

/* Stops the reading thread of a connection, if any */
static void stop_reading(Connection *c){
	if(c->reading){
		c->running = 0;
		pthread_join(c->thread, NULL);
		c->reading = 0;
	}
}

/* Opens the scanner file of a name for a handle that is not open yet */
int OpenMonPrinterW(int Handle, const uint16_t *Name){
	int returncode = ERR_HANDLE;
	pthread_mutex_lock(&lock);
	Connection *c = NULL;
	for(int i = 0; i < MAX_OPEN && c == NULL; i++){
		if(connections[i].file == NULL) c = &connections[i];
	}
	if(c != NULL && find(Handle) == NULL){
		char *path = Name ? to_utf8(Name) : NULL;
		FILE *file = path ? fopen(path, "r") : NULL;
		free(path);
		returncode = ERR_PARAM;
		if(file != NULL){
			c->handle = Handle;
			c->file = file;
			returncode = ERR_SUCCESS;
		}
	}
	pthread_mutex_unlock(&lock);
	return returncode;
}

/* Stops the reading and closes the scanner file */
int CloseMonPrinter(int Handle){
	int returncode = ERR_HANDLE;
	pthread_mutex_lock(&lock);
	Connection *c = find(Handle);
	if(c != NULL){
		stop_reading(c);
		fclose(c->file);
		c->file = NULL;
		returncode = ERR_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return returncode;
}

/* Starts a thread that hands each scan to the callback, in place of one already running */
int SetBarcodeDataBackFunction(int Handle, NativeBarcodeCallback Function){
	int returncode = ERR_HANDLE;
	pthread_mutex_lock(&lock);
	Connection *c = find(Handle);
	if(c != NULL){
		stop_reading(c);
		c->callback = Function;
		c->running = 1;
		c->reading = 1;
		pthread_create(&c->thread, NULL, read_scans, c);
		returncode = ERR_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return returncode;
}

/* Stops the reading: no callback comes after this returns */
int CancelBarcodeDataBack(int Handle){
	int returncode = ERR_HANDLE;
	pthread_mutex_lock(&lock);
	Connection *c = find(Handle);
	if(c != NULL){
		stop_reading(c);
		returncode = ERR_SUCCESS;
	}
	pthread_mutex_unlock(&lock);
	return returncode;
}
