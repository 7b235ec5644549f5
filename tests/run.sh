#!/bin/bash
# Builds setup.exe and runs it from fresh kits of stand-in installers (stubs/kit.sh).
# Needs root (a made-up /proc/cpuinfo is mounted) and a display: run it under xvfb-run.
cd "$(dirname "$0")/.." || exit 1
dotnet build src -nologo -v q || exit 1
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
passed=0 failed=0
app='Install application...
setup.exe '
xtu='Install IntelOverclockingSdk...
XTU-Setup-exe.exe /install /quiet /norestart
Install Intel XTU Library...
'

kit()
{
    d=$(mktemp -d -p "$tmp") && stubs/kit.sh "$d"
}

# Runs the kit's setup.exe, with an argument, on a CPU whose /proc/cpuinfo is $1.
on_cpu()
{
    printf '%s\n' "$1" > "$d/cpuinfo"
    unshare -m sh -c 'mount --bind "$0" /proc/cpuinfo && exec mono "$1" x' "$d/cpuinfo" "$d/kit/setup.exe"
}

# Presses OK on the dialog that setup.exe shows, then waits for it to exit 0.
press_ok()
{
    timeout 20 xdotool search --sync --onlyvisible --name '^OK$' > /dev/null && xdotool key Return && wait $1 || { kill $1; false; }
}

closes_dragon_center()
{
    cp /bin/sleep "$d/Dragon Center"
    "$d/Dragon Center" 30 &
    local pid=$!
    mono "$d/kit/setup.exe" x > /dev/null
    wait $pid
    [ $? -gt 128 ]
} 2> /dev/null

installs_application()
{
    local out
    out=$(timeout 20 mono "$d/kit/setup.exe" x) && [[ $out == *"$app" ]]
}

says_file_not_found_without_application()
{
    rm -r "$d/kit/application" "$d/kit\\application" "$d/kit\\application\\setup.exe"
    mono "$d/kit/setup.exe" x > "$d/out" &
    press_ok $! && [ ! -s "$d/out" ]
}

says_complete_without_argument()
{
    mono "$d/kit/setup.exe" > "$d/out" &
    press_ok $! && [[ $(cat "$d/out") == *"$app" ]]
}

installs_xtu_on_unlocked_intel_only()
{
    local msi="msiexec.exe /i $d/kit\\driver\\setup.msi /norestart /qn
" cpu
    for cpu in i7-6700K i5-6600K i7-6820HK
    do
        [ "$(on_cpu "model name	: Intel(R) Core(TM) $cpu CPU @ 3.00GHz")" = "$xtu$msi$app" ] || return 1
    done
    for cpu in 'model name	: Intel(R) Core(TM) i7-6700 CPU @ 3.40GHz' 'model name	: Intel(R) Core(TM) i7-6700HQ CPU @ 2.60GHz' 'processor	: 0'
    do
        [ "$(on_cpu "$cpu")" = "$app" ] || return 1
    done
}

skips_xtu_library_without_msi()
{
    rm "$d/kit/driver/setup.msi" "$d/kit\\driver\\setup.msi"
    [ "$(on_cpu 'model name	: Intel(R) Core(TM) i7-6700K CPU @ 4.00GHz')" = "$xtu$app" ]
}

for t in closes_dragon_center installs_application says_file_not_found_without_application says_complete_without_argument installs_xtu_on_unlocked_intel_only skips_xtu_library_without_msi
do
    if kit && $t
    then
        passed=$((passed + 1)) && echo "ok   $t"
    else
        failed=$((failed + 1)) && echo "FAIL $t"
    fi
done
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
