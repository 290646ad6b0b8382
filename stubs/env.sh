# Sourced by ./start and ./test: what stands in for Windows here (the driver's registry values,
# the native kernel32, urlmon and user32 calls) and the stand-in Nortetia server on 127.0.0.1:8087,
# started when nothing listens there yet.
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$stubs/registry"
export LD_LIBRARY_PATH="$stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export NORTETIA_UPLOADS="${NORTETIA_UPLOADS:-/tmp/nortetia-uploads}"
listening() { (exec 3<>/dev/tcp/127.0.0.1/8087) 2>/dev/null; }
if ! listening; then
  mkdir -p "$stubs/bin"
  python3 "$stubs/nortetia_server.py" --accounts "$stubs/accounts.json" --uploads "$NORTETIA_UPLOADS" \
    --appcast "$stubs/appcast.xml" >>"$stubs/bin/server.log" 2>&1 &
  for _ in $(seq 50); do listening && break; sleep 0.2; done
fi
