#!/usr/bin/env bash
# Drives a throw-away copy of the site over HTTP on 127.0.0.1:8090 (start.sh builds and serves it).
cd "$(dirname "$0")/.."
T=$(mktemp -d)
cp -r src "$T/site" && rm -rf "$T/site/bin" "$T/site/obj" "$T/site/App_Data/EvreTix.db"
trap 'kill $(cat "$T/mono.pid" "$T/nginx.pid") 2>/dev/null; rm -rf "$T"' EXIT
SITE=$T/site PORT=8090 RUN=$T ./start.sh > /dev/null || exit 1
URL=http://127.0.0.1:8090/Manage
pass=0 fail=0
t() { if eval "$2"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi; }
has() { grep -q -- "$1" <<< "$page"; }
get() { page=$(curl -s -b "$T/jar" -c "$T/jar" "$@"); }
# posts the form of the last page back to $1 with the fields that follow, as the browser does
post() {
    local url=$1 args=(); shift
    while read -r f; do args+=(--data-urlencode "$f"); done < <(grep -o 'type="hidden" name="[^"]*" id="[^"]*" value="[^"]*"' <<< "$page" | sed 's/.*name="\([^"]*\)".*value="\([^"]*\)"/\1=\2/')
    for f in "$@"; do args+=(--data-urlencode "$f"); done
    get -L "${args[@]}" "$url"
}
login() { rm -f "$T/jar"; get "$URL/Login.aspx"; post "$URL/Login.aspx" "txtName=$1" "txtPassword=$2" btnLogin=登录; }
# the group rows of the page are exactly these, in this order
rows() { [ "$(grep -o '<tr id="g[0-9]*"' <<< "$page" | tr -d '\n')" = "$(printf '<tr id="g%s"' "$@")" ]; }
# cell N of group row G (1 icon, 2 reg, 3 default, 4 member count, 5 links)
cell() { grep "<tr id=\"g$1\"" <<< "$page" | awk -F'<td>' -v n=$(($2 + 1)) '{sub("</td>.*", "", $n); print $n}'; }
mark() { cell "$@" | grep -o '[√×]'; }

get -o /dev/null -w '%{redirect_url}' "$URL/User/GroupManage.aspx"
t "not signed in goes to the login page" 'has "/Manage/Login.aspx$"'
login admin wrong
t "a wrong password is refused" 'has 用户名或密码错误'
login editor editor888
t "an admin without UserGroup is refused" 'has 没有权限进行此项操作'

login admin admin888
t "the list: top-level groups, newest first, member counts, marks, icons" \
  'rows 5 2 1 && [ "$(cell 1 4) $(cell 2 4) $(cell 5 4) $(mark 1 3)$(mark 2 3)$(mark 5 2)" = "3 1 0 √××" ] && has "groups.gif.*企业会员" && has "group.gif.*普通会员"'
post "$URL/User/GroupManage.aspx" txtPage=2
t "page size 2 shows the first two groups of 2 pages" 'rows 5 2 && has "id=\"PageSize\">2<"'
get "$URL/User/GroupManage.aspx?txtPage=2&Currentpage=2"
t "the Currentpage=2 link shows page 2" 'rows 1 && has "id=\"Nowpage\">2<"'
post "$URL/User/GroupManage.aspx" txtPage=-1
t "a page size of -1 in the box keeps 10 a page" 'rows 5 2 1'
get "$URL/User/GroupManage.aspx?txtPage=2&Currentpage=5"
t "a page past the last shows the last page" 'rows 1 && has "id=\"Nowpage\">2<"'
get "$URL/User/GroupManage.aspx?txtPage=abc"
t "a page size in the link that is not a number keeps 10 a page" 'rows 5 2 1'
ajax() { get -H "X-Requested-With: XMLHttpRequest" -d "want=1&gid=$1" "$URL/User/GroupManage.aspx"; }
ajax 2
t "ajax: a group's sub-groups, indented a tree_line4 a level, with member counts" \
  '[ "$(grep -o "\"GroupName\":\"[^\"]*\"" <<< "$page")" = "\"GroupName\":\"高级会员\"" ] && [ "$(grep -o tree_line4 <<< "$page" | wc -l)" = 1 ] && has "\"usernum\":\"2\""'
ajax 0
t "ajax: gid=0 gets an empty body" '[ -z "$page" ]'

get -L "$URL/User/GroupManage.aspx?action=default&id=5"
t "默认 moves the default mark to that group alone" '[ "$(mark 5 3)$(mark 2 3)$(mark 1 3)" = "√××" ]'
get -L "$URL/User/GroupManage.aspx?action=del&id=2"
t "删除 removes a group with its sub-groups from the list, the data and Payment.xml" \
  'rows 5 1 && [ "$(sqlite3 "$T/site/App_Data/EvreTix.db" "SELECT group_concat(GroupID) FROM MemberGroup")" = "1,5" ] && [ "$(grep -o "<[A-Z]* />" "$T/site/Config/Payment.xml" | tr -d "\n")" = "<PTHY /><GBHY />" ]'
sqlite3 "$T/site/App_Data/EvreTix.db" "INSERT INTO MemberGroup (GroupID, GroupName) VALUES (6, '测试组')"
get -L "$URL/User/GroupManage.aspx?action=del&id=6"
t "删除 works for a group that has no element in Payment.xml" 'rows 5 1'

sed -i 's/"AdminAllowIP" value=""/"AdminAllowIP" value="::1"/' "$T/site/Web.config"
sleep 2; get "$URL/User/GroupManage.aspx"
t "an address outside the allow-list is refused" 'has 您的IP地址不允许访问后台'

echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
