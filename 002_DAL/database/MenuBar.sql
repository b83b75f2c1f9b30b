-- What 002_DAL/src/DAL/UserSide/MenuBar.cs calls (package DBPKG_USERSIDE): the parent menu items of the user-side menu bar.
SET check_function_bodies = off;
CREATE SCHEMA IF NOT EXISTS dbpkg_userside;

-- The root menus.
CREATE OR REPLACE FUNCTION dbpkg_userside.dbp_fillparent()
RETURNS TABLE (id integer, name varchar, name2 varchar, parent_id numeric, priority numeric, icon_path varchar)
LANGUAGE sql AS $$
    SELECT m.id, m.name, m.name2, m.parent_id, m.priority, m.icon_path FROM wfl_menus m WHERE m.parent_id IS NULL
    ORDER BY m.priority, m.id;
$$;

-- The menus that are parents of other menus.
CREATE OR REPLACE FUNCTION dbpkg_userside.dbp_fillmnuparent()
RETURNS TABLE (id integer, name varchar, name2 varchar, parent_id numeric, priority numeric, icon_path varchar)
LANGUAGE sql AS $$
    SELECT m.id, m.name, m.name2, m.parent_id, m.priority, m.icon_path FROM wfl_menus m
    WHERE EXISTS (SELECT 1 FROM wfl_menus c WHERE c.parent_id = m.id)
    ORDER BY m.parent_id NULLS FIRST, m.priority, m.id;
$$;
