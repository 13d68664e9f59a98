/*
 * Stand-in for the four INI-file functions of Windows' kernel32.dll that Settings.cs calls:
 * GetPrivateProfileString, GetPrivateProfileInt, WritePrivateProfileString and
 * GetPrivateProfileSection. Linux has no kernel32, so the build compiles this file into
 * libkernel32.so beside the exe and App.config's dllmap points kernel32.dll at it under Mono.
 * It reads and writes the INI file for real. Strings arrive from Mono as UTF-8. Section and
 * key names compare without case, lines starting with ';' are comments, and names and values
 * are trimmed of surrounding blanks. Lines it writes end in CR LF, as on Windows.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char **line; int count; } Ini;

static char *trim(char *s)
{
	char *e;
	while (isspace((unsigned char)*s))
		s++;
	e = s + strlen(s);
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = 0;
	return s;
}

static void ini_read(Ini *ini, const char *path)
{
	char *l = NULL;
	size_t cap = 0;
	ssize_t n;
	FILE *f = fopen(path, "rb");
	ini->line = NULL;
	ini->count = 0;
	if (!f)
		return;
	while ((n = getline(&l, &cap, f)) >= 0)
	{
		while (n > 0 && (l[n - 1] == '\n' || l[n - 1] == '\r'))
			l[--n] = 0;
		ini->line = realloc(ini->line, sizeof(char *) * (ini->count + 1));
		ini->line[ini->count++] = strdup(l);
	}
	free(l);
	fclose(f);
}

static int ini_write(Ini *ini, const char *path)
{
	int i;
	FILE *f = fopen(path, "wb");
	if (!f)
		return 0;
	for (i = 0; i < ini->count; i++)
		fprintf(f, "%s\r\n", ini->line[i]);
	return fclose(f) == 0;
}

static void ini_free(Ini *ini)
{
	int i;
	for (i = 0; i < ini->count; i++)
		free(ini->line[i]);
	free(ini->line);
}

/* Copies a line's section name into name and returns 1 when the line is a "[name]" header. */
static int header(const char *line, char *name, size_t size)
{
	char buf[1024], *s, *e;
	snprintf(buf, sizeof buf, "%s", line);
	s = trim(buf);
	if (*s != '[' || !(e = strchr(s, ']')))
		return 0;
	*e = 0;
	snprintf(name, size, "%s", trim(s + 1));
	return 1;
}

/* Splits a "key=value" line into trimmed parts; returns 0 for comments and other lines. */
static int entry(const char *line, char *key, size_t keySize, char *value, size_t valueSize)
{
	char buf[4096], *s, *eq;
	snprintf(buf, sizeof buf, "%s", line);
	s = trim(buf);
	if (*s == ';' || *s == '[' || !(eq = strchr(s, '=')))
		return 0;
	*eq = 0;
	snprintf(key, keySize, "%s", trim(s));
	snprintf(value, valueSize, "%s", trim(eq + 1));
	return 1;
}

/* Index of the section's header line, or -1. */
static int find_section(Ini *ini, const char *section)
{
	char name[1024];
	int i;
	for (i = 0; i < ini->count; i++)
		if (header(ini->line[i], name, sizeof name) && strcasecmp(name, section) == 0)
			return i;
	return -1;
}

/* Index just past the section's last line. */
static int section_end(Ini *ini, int start)
{
	char name[1024];
	int i;
	for (i = start + 1; i < ini->count; i++)
		if (header(ini->line[i], name, sizeof name))
			break;
	return i;
}

/* Index of the key's line inside the section starting at start, or -1; its value goes to value. */
static int find_key(Ini *ini, int start, const char *key, char *value, size_t valueSize)
{
	char name[1024];
	int i, end = section_end(ini, start);
	for (i = start + 1; i < end; i++)
		if (entry(ini->line[i], name, sizeof name, value, valueSize) && strcasecmp(name, key) == 0)
			return i;
	return -1;
}

/* Reads the key's value into value; returns 0 when the section or key is absent. */
static int lookup(const char *section, const char *key, char *value, size_t valueSize, const char *file)
{
	Ini ini;
	int start, found = 0;
	ini_read(&ini, file);
	start = find_section(&ini, section);
	if (start >= 0 && find_key(&ini, start, key, value, valueSize) >= 0)
		found = 1;
	ini_free(&ini);
	return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *returned, int size, const char *file)
{
	char value[4096];
	int length;
	if (size <= 0)
		return 0;
	if (!lookup(section, key, value, sizeof value, file))
		snprintf(value, sizeof value, "%s", def ? def : "");
	/* Longer values are cut to size - 1 characters, as on Windows. */
	length = (int)strlen(value);
	if (length > size - 1)
		length = size - 1;
	memcpy(returned, value, length);
	returned[length] = 0;
	return length;
}

unsigned int GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
	char value[4096];
	/* A missing or blank value gives the default; a negative number keeps its bits. */
	if (!lookup(section, key, value, sizeof value, file) || value[0] == 0)
		return (unsigned int)def;
	return (unsigned int)strtol(value, NULL, 10);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	Ini ini;
	char old[4096], line[8192];
	int i, start, end, at, ok;
	ini_read(&ini, file);
	start = find_section(&ini, section);
	if (!key)
	{
		/* A null key deletes the whole section. */
		if (start >= 0)
		{
			end = section_end(&ini, start);
			for (i = start; i < end; i++)
				free(ini.line[i]);
			memmove(ini.line + start, ini.line + end, sizeof(char *) * (ini.count - end));
			ini.count -= end - start;
		}
	}
	else
	{
		at = start >= 0 ? find_key(&ini, start, key, old, sizeof old) : -1;
		if (!value)
		{
			/* A null value deletes the key. */
			if (at >= 0)
			{
				free(ini.line[at]);
				memmove(ini.line + at, ini.line + at + 1, sizeof(char *) * (ini.count - at - 1));
				ini.count--;
			}
		}
		else
		{
			snprintf(line, sizeof line, "%s=%s", key, value);
			if (at >= 0)
			{
				free(ini.line[at]);
				ini.line[at] = strdup(line);
			}
			else
			{
				/* A missing key goes after the section's last entry; a missing section at the end. */
				ini.line = realloc(ini.line, sizeof(char *) * (ini.count + 2));
				if (start < 0)
				{
					snprintf(old, sizeof old, "[%s]", section);
					ini.line[ini.count++] = strdup(old);
					at = ini.count;
				}
				else
				{
					for (at = section_end(&ini, start); at > start + 1 && trim(ini.line[at - 1])[0] == 0; at--)
						;
				}
				memmove(ini.line + at + 1, ini.line + at, sizeof(char *) * (ini.count - at));
				ini.line[at] = strdup(line);
				ini.count++;
			}
		}
	}
	ok = ini_write(&ini, file);
	ini_free(&ini);
	return ok;
}

unsigned int GetPrivateProfileSection(const char *section, char *returned, int size, const char *file)
{
	Ini ini;
	char key[1024], value[4096];
	int i, start, end, length, pos = 0, cut = 0;
	if (size < 2)
		return 0;
	ini_read(&ini, file);
	start = find_section(&ini, section);
	end = start >= 0 ? section_end(&ini, start) : start;
	/* Each entry is "key=value" and a null; the list ends in a second null. */
	for (i = start + 1; i < end; i++)
	{
		if (!entry(ini.line[i], key, sizeof key, value, sizeof value))
			continue;
		length = (int)strlen(key) + 1 + (int)strlen(value);
		if (pos + length + 2 > size)
		{
			cut = 1;
			break;
		}
		pos += sprintf(returned + pos, "%s=%s", key, value) + 1;
	}
	ini_free(&ini);
	if (cut)
	{
		/* A list too long for the buffer comes back cut, with size - 2 as its length. */
		returned[size - 2] = 0;
		returned[size - 1] = 0;
		return size - 2;
	}
	returned[pos] = 0;
	if (pos == 0)
		returned[1] = 0;
	return pos;
}
