-- What 002_DAL/src/DAL/DMS_WDM_FOLDERSTable.cs calls: a folder's sub-folders (Cabinet.sql's wdm_folders).
SET check_function_bodies = off;
CREATE SCHEMA IF NOT EXISTS pkg_dms;

CREATE OR REPLACE FUNCTION pkg_dms.spu_get_sub_folders(p_folder_no numeric DEFAULT NULL)
RETURNS TABLE (folder_no integer, folder_name varchar, folder_name2 varchar, folder_path varchar, wdm_cab_no numeric,
    wdm_folder_no2 numeric, menu_id numeric) LANGUAGE sql AS $$
    SELECT f.folder_no, f.folder_name, f.folder_name2, f.folder_path, f.wdm_cab_no, f.wdm_folder_no2, f.menu_id
    FROM wdm_folders f WHERE f.wdm_folder_no2 = p_folder_no ORDER BY f.folder_no;
$$;
