#!/usr/bin/env bash
# ./run.sh test   构建; 在新数据库上启动SQL Server替身(stubs/SqlServer); 在Xvfb下运行测试; 停止替身
# ./run.sh start  构建; 启动替身(已在运行则不启动), 数据库为wenzhang.db; 用mono运行程序
set -e
cd "$(dirname "$0")"
port=$(grep -o '127\.0\.0\.1,[0-9]*' MainProgram/App.config | cut -d, -f2)    # 端口取自App.config的连接字符串
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; }
stand_in() {
  dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$port" "$1" DAL/wenzhang.sql &
  trap "kill $!; rm -f $2" EXIT
  for i in $(seq 100); do listening && return; sleep 0.2; done
  echo "the SQL Server stand-in did not start"; exit 1
}
dotnet build MainProgram.slnx
case "$1" in
  test)
    if listening; then echo "port $port is in use: stop the running stand-in first"; exit 1; fi
    db=$(mktemp -u --suffix=.db)
    stand_in "$db" "$db"
    xvfb-run -a dotnet test MainProgram.slnx --no-build ;;
  start)
    listening || stand_in wenzhang.db
    if [ -n "$DISPLAY" ]; then mono MainProgram/bin/Debug/net48/MainProgram.exe
    else xvfb-run -a mono MainProgram/bin/Debug/net48/MainProgram.exe; fi ;;
  *) echo "usage: ./run.sh test | ./run.sh start"; exit 2 ;;
esac
