#!/bin/sh
# Stand-in for the main product that installs the notifier: asked with INIUPDATECMDPARAM (a folder,
# absolute or relative to $HOME), it writes the strings file notifier.ini into that folder, the
# app-data folder where cGlobalSettings.LoadStringsFromINI looks for it.
dir=$1
case $dir in
    /*) ;;
    *) dir=$HOME/$dir ;;
esac
mkdir -p "$dir" || exit 1
cat > "$dir/notifier.ini" <<STRINGS
[STRINGS]
PRODUCTNAME=SampleProduct
UTM_SOURCE=notifier
UTM_MEDIUM=desktop
UTM_CAMPAIGN=offers
AFFILIATEID=0
ISREG=0
ISEXPIRED=0
lang_code=en
PRODUCTID=1
MACID=$(cat /etc/machine-id 2>/dev/null || hostname)
TID=UA-0000000-1
FINALPARAMS=&channel=desktop
STRINGS
