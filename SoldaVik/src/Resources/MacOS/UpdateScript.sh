#!/bin/bash
# Update script of the BridaNia Updater, written to a temporary file and run with bash by it
# (OsxUpdaterManager). It waits for the updater to exit, moves the current application aside,
# moves the extracted one in its place (moving the old one back on failure), removes the sandbox
# and reports the result with the updater's telemetry switch (-t).
#   $1 sandbox folder          $2 where the current application is moved to
#   $3 component root folder   $4 the extracted new application
#   $5 seconds to wait for the updater to exit   $6 updater process id   $7 updater executable
#   $8 major version   $9 channel   ${10} installer id   ${11} update id
sandbox=$1 old=$2 root=$3 new=$4 limit=${5%.*} pid=$6 updater=$7
major=$8 channel=$9 installer=${10} update=${11}

report() {
    "$updater" -t "$major" "$channel" "$installer" "$update" "$@"
}

waited=0
while kill -0 "$pid" 2>/dev/null; do
    if [ "$waited" -ge "$limit" ]; then
        report UpdateScriptFailed 1 "The updater did not exit in time."
        exit 1
    fi
    sleep 1
    waited=$((waited + 1))
done

rm -rf "$old"
if ! mv "$root" "$old"; then
    report UpdateScriptFailed 2 "The current application could not be moved aside."
    exit 2
fi
if ! mv "$new" "$root"; then
    mv "$old" "$root"
    report UpdateScriptFailed 3 "The new application could not be moved in place."
    exit 3
fi
rm -rf "$sandbox"
report UpdateSucceeded 0 "The component has been updated."
rm -f "$0"
