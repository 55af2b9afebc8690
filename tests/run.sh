#!/usr/bin/env bash
# 构建整个解决方案并运行全部测试（Mono 下的 net48 xunit）。
# 测试需要的服务（SQL Server 替身、redis-server 等）由各测试夹具自己在 127.0.0.1 上启动。
set -uo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build FocusBMS.slnx -nologo -v q || exit 1
if [ -f stubs/SqlServer/SqlServerStandIn.csproj ]; then
  dotnet build stubs/SqlServer/SqlServerStandIn.csproj -c Release -nologo -v q || exit 1
fi
passed=0; failed=0; status=0
for proj in $(grep -o 'tests/[^"]*Tests\.csproj' FocusBMS.slnx); do
  out=$(dotnet test "$proj" --no-build -nologo 2>&1); rc=$?
  echo "$out" | grep -vE '^\s*$' | tail -25
  line=$(echo "$out" | grep -E 'Failed: +[0-9]+, Passed: +[0-9]+' | tail -1)
  p=$(echo "$line" | sed -nE 's/.*Passed: +([0-9]+).*/\1/p'); f=$(echo "$line" | sed -nE 's/.*Failed: +([0-9]+).*/\1/p')
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  [ $rc -ne 0 ] && { status=1; [ -z "$f" ] && failed=$((failed + 1)); }
done
echo "$passed passed, $failed failed"
exit $status
