-- What 002_DAL/src/MIBERA.Workflow.DAL/DMS/DMSUser.cs calls: the user's id and name, signature and stamps.
SET check_function_bodies = off;
CREATE SCHEMA IF NOT EXISTS dbpkg_user_objects;

-- Users are the employees (hrs_employees); -1 (the class's "no id") for an unknown user name.
CREATE OR REPLACE FUNCTION dbpkg_user_objects.getuserid(p_username varchar DEFAULT NULL, OUT p_id numeric)
LANGUAGE sql AS $$
    SELECT coalesce((SELECT min(id) FROM hrs_employees WHERE upper(user_name) = upper(p_username)), -1);
$$;

-- The user's signature (HRSystem.sql's hrs_signatures), with the employee's id.
CREATE OR REPLACE FUNCTION dbpkg_user_objects.getusersignature(p_username varchar DEFAULT NULL)
RETURNS TABLE (id integer, hrs_emp_id numeric, user_name varchar, sig_image_name varchar, access_level numeric)
LANGUAGE sql AS $$
    SELECT s.id, s.hrs_emp_id, s.user_name, s.sig_image_name, s.access_level
    FROM hrs_signatures s WHERE upper(s.user_name) = upper(p_username) ORDER BY s.id DESC;
$$;

-- The employee's stamps (Stamps.sql's wfl_stamps).
CREATE OR REPLACE FUNCTION dbpkg_user_objects.getuserstamps(p_userid numeric DEFAULT NULL)
RETURNS TABLE (serial integer, emp_id numeric, user_name varchar, stamp_name varchar, stamp_path varchar)
LANGUAGE sql AS $$
    SELECT s.serial, s.emp_id, s.user_name, s.stamp_name, s.stamp_path FROM wfl_stamps s WHERE s.emp_id = p_userid
    ORDER BY s.serial;
$$;

CREATE OR REPLACE FUNCTION dbpkg_user_objects.getusername(p_id numeric DEFAULT NULL)
RETURNS TABLE (id integer, user_name varchar, full_name varchar) LANGUAGE sql AS $$
    SELECT e.id, e.user_name, e.full_name FROM hrs_employees e WHERE e.id = p_id;
$$;
