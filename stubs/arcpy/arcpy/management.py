# Stands for arcpy's data management tools (arcpy.management) that the generated scripts call:
# AddIndex, RemoveIndex, Delete, CreateRelationshipClass, on the stubs/Gdb SQLite layout.
import os
import sqlite3

from . import env, ExecuteError


def _q(name):
    return '"' + name.replace('"', '""') + '"'


def _names(value):
    return [v.strip() for v in (value.split(";") if isinstance(value, str) else value) if v.strip()]


def _open(tool, name):
    """Connects to the geodatabase of env.workspace (or of a full dataset path); returns (con, dataset name)."""
    ws = env.workspace
    if os.path.dirname(name) and os.path.splitext(os.path.dirname(name))[1].lower() in (".gdb", ".mdb"):
        ws, name = os.path.split(name)
    if not ws:
        raise ExecuteError("%s: no workspace set for %s" % (tool, name))
    ws = ws.rstrip("/\\")
    path = os.path.join(ws, "gdb.sqlite") if ws.lower().endswith(".gdb") or os.path.isdir(ws) else ws
    if not os.path.isfile(path):
        raise ExecuteError("%s: workspace %s does not exist" % (tool, ws))
    return sqlite3.connect(path), name


def _dataset(con, tool, name):
    row = con.execute("SELECT Name FROM GDB_Items WHERE Name=?", (name,)).fetchone()
    if row is None:
        raise ExecuteError("%s: dataset %s does not exist" % (tool, name))
    return row[0]


def _field(con, tool, table, field):
    for (col,) in con.execute("SELECT name FROM pragma_table_info(?)", (table,)):
        if col.lower() == field.lower():
            return col
    raise ExecuteError("%s: field %s does not exist in %s" % (tool, field, table))


def _index_exists(con, name, table=None):
    sql = "SELECT COUNT(*) FROM sqlite_master WHERE type='index' AND name=? COLLATE NOCASE"
    args = (name,)
    if table is not None:
        sql, args = sql + " AND tbl_name=? COLLATE NOCASE", (name, table)
    return con.execute(sql, args).fetchone()[0] > 0


def AddIndex(in_table, fields, index_name, unique="NON_UNIQUE", ascending="NON_ASCENDING"):
    con, name = _open("AddIndex", in_table)
    with con:
        table = _dataset(con, "AddIndex", name)
        cols = [_field(con, "AddIndex", table, f) for f in _names(fields)]
        if not cols:
            raise ExecuteError("AddIndex: no fields given for %s" % index_name)
        if _index_exists(con, index_name):
            raise ExecuteError("AddIndex: index %s already exists" % index_name)
        con.execute("CREATE %sINDEX %s ON %s (%s)" % ("UNIQUE " if str(unique).upper() == "UNIQUE" else "", _q(index_name),
                                                      _q(table), ", ".join(_q(c) for c in cols)))
    con.close()
    return in_table


def RemoveIndex(in_table, index_name):
    con, name = _open("RemoveIndex", in_table)
    with con:
        table = _dataset(con, "RemoveIndex", name)
        for ix in _names(index_name):
            if not _index_exists(con, ix, table):
                raise ExecuteError("RemoveIndex: index %s does not exist on %s" % (ix, table))
            con.execute("DROP INDEX %s" % _q(ix))
    con.close()
    return in_table


def Delete(in_data, data_type=None):
    con, name = _open("Delete", in_data)
    with con:
        if con.execute("DELETE FROM GDB_Relationships WHERE Name=?", (name,)).rowcount == 0:
            table = _dataset(con, "Delete", name)
            con.execute("DROP TABLE IF EXISTS %s" % _q(table))
            con.execute("DELETE FROM GDB_Items WHERE Name=?", (table,))
            con.execute("DELETE FROM GDB_Fields WHERE TableName=?", (table,))
            con.execute("DELETE FROM GDB_Relationships WHERE Origin=? COLLATE NOCASE OR Destination=? COLLATE NOCASE", (table, table))
    con.close()
    return in_data


def _key_index(con, table, field):
    """Indexes a relationship key field unless a one-field index on it exists."""
    for ix, origin in con.execute("SELECT name, origin FROM pragma_index_list(?)", (table,)).fetchall():
        cols = [c for (c,) in con.execute("SELECT name FROM pragma_index_info(?)", (ix,))]
        if origin == "c" and len(cols) == 1 and cols[0].lower() == field.lower():
            return
    base = "%s_%s_IDX" % (table, field)
    name, n = base, 1
    while _index_exists(con, name):
        n += 1
        name = "%s%d" % (base, n)
    con.execute("CREATE INDEX %s ON %s (%s)" % (_q(name), _q(table), _q(field)))


def CreateRelationshipClass(origin_table, destination_table, out_relationship_class, relationship_type,
                            forward_label, backward_label, message_direction, cardinality, attributed,
                            origin_primary_key, origin_foreign_key,
                            destination_primary_key=None, destination_foreign_key=None):
    tool = "CreateRelationshipClass"
    con, name = _open(tool, out_relationship_class)
    with con:
        origin = _dataset(con, tool, origin_table)
        destination = _dataset(con, tool, destination_table)
        if con.execute("SELECT COUNT(*) FROM GDB_Relationships WHERE Name=?", (name,)).fetchone()[0] or \
                con.execute("SELECT COUNT(*) FROM GDB_Items WHERE Name=?", (name,)).fetchone()[0]:
            raise ExecuteError("%s: %s already exists" % (tool, name))
        kinds = {"ONE_TO_ONE": "OneToOne", "ONE_TO_MANY": "OneToMany", "MANY_TO_MANY": "ManyToMany"}
        if str(cardinality).upper() not in kinds:
            raise ExecuteError("%s: unknown cardinality %s" % (tool, cardinality))
        opk = _field(con, tool, origin, origin_primary_key)
        ofk = _field(con, tool, destination, origin_foreign_key)
        con.execute("INSERT INTO GDB_Relationships VALUES (?,?,?,?,?,?,?,?,?,?,?,?)",
                    (name, origin, destination, opk, ofk, destination_primary_key, destination_foreign_key,
                     kinds[str(cardinality).upper()], forward_label, backward_label,
                     1 if str(relationship_type).upper() == "COMPOSITE" else 0,
                     1 if str(attributed).upper() == "ATTRIBUTED" else 0))
        _key_index(con, origin, opk)
        _key_index(con, destination, ofk)
    con.close()
    return out_relationship_class
