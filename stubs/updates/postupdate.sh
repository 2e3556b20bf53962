# Sample program that the stand-in update asks VersionCheck to run ("run sh postupdate.sh").
echo "postupdate ran for version 1.1" >> postupdate.log
