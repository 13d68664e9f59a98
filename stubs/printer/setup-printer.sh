#!/bin/sh
# Stand-in printer for the test print: starts cupsd when it is not running and adds a
# cups-pdf queue, PrintJustification, with stand-in.ppd beside this script, as the default
# printer. Each job then becomes a PDF in ~/PDF. Needs Debian's cups and printer-driver-cups-pdf;
# run as root.
set -e
here=$(dirname "$0")
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
	cupsd
	for i in $(seq 1 50); do
		lpstat -r 2>/dev/null | grep -q "is running" && break
		sleep 0.2
	done
fi
lpadmin -p PrintJustification -E -v cups-pdf:/ -P "$here/stand-in.ppd"
lpadmin -d PrintJustification
