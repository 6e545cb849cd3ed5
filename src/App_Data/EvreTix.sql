-- 会员组、会员与后台管理员的表和示例数据;start.sh 在数据库不存在时用它建库
CREATE TABLE MemberGroup (GroupID INTEGER PRIMARY KEY, GroupName TEXT NOT NULL, ParentGroupID INTEGER NOT NULL DEFAULT 0, RegSelect INTEGER NOT NULL DEFAULT 1, IsDefault INTEGER NOT NULL DEFAULT 0);
CREATE TABLE Member (UserID INTEGER PRIMARY KEY, UserName TEXT NOT NULL, GroupID INTEGER NOT NULL);
-- AdminPassword: 密码的 SHA-256(小写十六进制);Permissions: 逗号分隔的权限码
CREATE TABLE Admin (AdminID INTEGER PRIMARY KEY, AdminName TEXT NOT NULL UNIQUE, AdminPassword TEXT NOT NULL, Permissions TEXT NOT NULL);
INSERT INTO MemberGroup VALUES (1, '普通会员', 0, 1, 1), (2, '企业会员', 0, 1, 0), (3, '高级会员', 2, 1, 0), (4, '黄金会员', 3, 0, 0), (5, '贵宾会员', 0, 0, 0);
INSERT INTO Member (UserName, GroupID) VALUES ('zhangsan', 1), ('lisi', 1), ('wangwu', 1), ('zhaoliu', 2), ('sunqi', 3), ('zhouba', 3), ('wujiu', 4);
INSERT INTO Admin (AdminName, AdminPassword, Permissions) VALUES
  ('admin', 'aaffebecec560fec66e75f24062224ffa4e07696d2ae9a1fee3707c3f8fd9373', 'UserGroup,Content'),
  ('editor', '838a9ecea32cf8caf5a3cdbaedd9f783678f47229396904cf7a5f55b07cf66f6', 'Content');
