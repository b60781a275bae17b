-- The local database. The regions are a few seed ones for the address picker.

CREATE TABLE userinfo (userid INTEGER, phone TEXT, newuser TEXT, name TEXT, exchange TEXT);
CREATE TABLE studentinfo (userid INTEGER, phone TEXT, name TEXT, birthday TEXT, gender INTEGER, headportrait INTEGER);
CREATE TABLE usersetinfo (userid INTEGER, phone TEXT, bgm INTEGER, mode INTEGER, logintype INTEGER, guidepage INTEGER,
    screentime INTEGER, learnrate INTEGER, pattern INTEGER);
CREATE TABLE medalinfo (userid INTEGER, medalno INTEGER, state INTEGER);
CREATE TABLE courseinfo (userid INTEGER, gameenum TEXT, state INTEGER);

CREATE TABLE Province (id INTEGER PRIMARY KEY, sproid INTEGER, sproname TEXT);
CREATE TABLE City (scityid INTEGER PRIMARY KEY, scityname TEXT, sproid INTEGER);
CREATE TABLE District (sdisid INTEGER PRIMARY KEY, sdisname TEXT, sdiscityid INTEGER);

INSERT INTO Province VALUES (1, 44, '广东省'), (2, 33, '浙江省'), (3, 51, '四川省');

INSERT INTO City VALUES
    (4401, '广州市', 44), (4403, '深圳市', 44),
    (3301, '杭州市', 33), (3302, '宁波市', 33),
    (5101, '成都市', 51), (5107, '绵阳市', 51);

INSERT INTO District VALUES
    (440103, '荔湾区', 4401), (440104, '越秀区', 4401), (440106, '天河区', 4401),
    (440303, '罗湖区', 4403), (440304, '福田区', 4403),
    (330102, '上城区', 3301), (330106, '西湖区', 3301),
    (330203, '海曙区', 3302), (330205, '江北区', 3302),
    (510104, '锦江区', 5101), (510105, '青羊区', 5101), (510107, '武侯区', 5101),
    (510703, '涪城区', 5107), (510704, '游仙区', 5107);
