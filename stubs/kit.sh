#!/bin/sh
# Lays out DIR/kit: the built setup.exe with the stand-in installers in driver/ and application/,
# plus a link for each Windows path (kit\driver, ...) that Mono's File.Exists takes as one name.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=$1
mkdir -p "$dir/kit/driver" "$dir/kit/application"
cp "$here"/../src/bin/Debug/net48/* "$dir/kit/"
cp "$here/installer" "$dir/kit/driver/XTU-Setup-exe.exe"
cp "$here/installer" "$dir/kit/driver/msiexec.exe"
cp "$here/installer" "$dir/kit/application/setup.exe"
chmod +x "$dir"/kit/driver/*.exe "$dir/kit/application/setup.exe"
: > "$dir/kit/driver/setup.msi"
cd "$dir"
for f in driver application driver/XTU-Setup-exe.exe driver/msiexec.exe driver/setup.msi application/setup.exe
do
    ln -s "kit/$f" "kit\\$(echo "$f" | tr / '\\')"
done
