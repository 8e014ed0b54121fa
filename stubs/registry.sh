#!/bin/sh
# Stand-in for the Windows registry's own keys: Mono emulates the registry in folders, one
# lower-case folder a key, but lacks the Run keys that Windows always has. This creates them
# (HKLM and HKCU Run and RunOnce, HKLM RunOnceEx); what is already there stays.
lm=/etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion
cu=$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion
mkdir -p "$lm/run" "$lm/runonce" "$lm/runonceex" "$cu/run" "$cu/runonce"
