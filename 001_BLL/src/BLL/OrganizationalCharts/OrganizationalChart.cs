/*
 * Reads an uploaded list of employees into a new eight-column DataTable, one row per data line,
 * and reports validation problems through the out string instead of throwing. If the uploaded file
 * name ends in "csv", the file is saved to sFileName, read line by line with the windows-1256 code
 * page, and split on commas. Any other file is opened from sFileName with Excel automation and
 * read as a block of cell values. In both cases the first row is a header and is skipped, all
 * eight fields are required, and a row with missing fields is still added with empty strings in
 * those places. The file at sFileName is deleted at the end of both cases.
 */
using System;
using System.Text;
using System.Data;
using System.Globalization;
using Mibera.WorkFlow.DAL.OrganizationalCharts;
namespace Mibera.WorkFlow.BLL.OrganizationalCharts
{
    /// <summary>
    /// Holds no state; each call builds and returns a new table.
    /// </summary>
    public class OrganizationalChart
    {
        /// <summary>
        /// used to import Voucher Details
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="sErrorMsg"></param>
        /// <returns></returns>
        public DataTable ImportVoucherDetails(string sFileName, out string sErrorMsg, System.Web.UI.WebControls.FileUpload fEmployeeDetails)
        {
            // Stays empty when every row passes. Otherwise it holds the collected messages or the
            // exception text.
            sErrorMsg = string.Empty;
            Microsoft.Office.Interop.Excel.ApplicationClass oExcel = null;
            DataTable dtEmployees = new DataTable();
            // The column order matches the file layout, from field 0 (first name) to field 7
            // (email), and both Rows.Add calls depend on this order.
            dtEmployees.Columns.Add("FIRSTNAME");
            dtEmployees.Columns.Add("LASTNAME");
            dtEmployees.Columns.Add("FULLNAME");
            dtEmployees.Columns.Add("USERNAME");
            dtEmployees.Columns.Add("MANAGERNAME");
            dtEmployees.Columns.Add("POSITION");
            dtEmployees.Columns.Add("GROUPNAME");
            dtEmployees.Columns.Add("EMAIL");

            string firstName = string.Empty;
            string lastName = string.Empty;
            string full_Name = string.Empty;
            string userName = string.Empty;
            string managerName = string.Empty;
            string position = string.Empty;
            string group_Name = string.Empty;
            string email = string.Empty;
            // The branch depends only on the uploaded file's name, compared case-insensitively:
            // "list.CSV" takes the text branch, while "list.xlsx" or any other name takes the
            // Excel branch.
            if (fEmployeeDetails.FileName.ToLower().EndsWith("csv"))
            {
                System.IO.StreamReader streamReader = System.IO.StreamReader.Null;
                try
                {
                    CultureInfo ci = new CultureInfo("en-GB");
                    // The upload is written to sFileName first, so the reader and the later delete
                    // both use that path.
                    fEmployeeDetails.SaveAs(sFileName);
                    streamReader = new System.IO.StreamReader(sFileName, Encoding.GetEncoding("windows-1256"));
                    // i counts lines read, including the header, so line i is reported as row i +
                    // 1. The first data line therefore appears as Row No (2).
                    int i = 0;
                    string sLine = streamReader.ReadLine();
                    string sValue = string.Empty;
                    string value = string.Empty;
                    StringBuilder sErrors = new StringBuilder();
                    while (sLine != null)
                    {
                        if (i > 0)
                        {
                            // Cleared for each line so that a missing field stores an empty
                            // string, not the previous row's value.
                            firstName = lastName = full_Name = userName = managerName = position = group_Name = email = string.Empty;
                            // Removes commas inside the first quoted value so that it stays one
                            // field after the split. Example: Ali,"Sales, East",x becomes
                            // Ali,Sales East,x, with the quotes dropped. Only the first pair of
                            // quotes on a line is handled this way.
                            if (sLine.Contains("\""))
                            {
                                value = sLine.Substring(sLine.IndexOf('"') + 1);
                                sValue = value.Substring(0, value.IndexOf('"'));
                                string temp = sValue;
                                sValue = sValue.Replace(",", "");
                                sLine = sLine.Replace("\"" + temp + "\"", sValue);
                            }
                            // Indexes 0 to 7 are read directly. A line with fewer than eight
                            // fields throws IndexOutOfRangeException, which the catch reports as
                            // an invalid format; rows added before that point stay in the table.
                            string[] values = sLine.Split(',');

                            if (string.IsNullOrEmpty(values[0]))
                            {
                                sErrors.Append("First Name in Row No (" + (i + 1) + "). ");
                            }
                            else
                            {
                                firstName = values[0];
                            }

                            if (string.IsNullOrEmpty(values[1]))
                            {
                                sErrors.Append(" Last Name in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                lastName = values[1];
                            }

                            if (string.IsNullOrEmpty(values[2]))
                            {
                                sErrors.Append(" Full Name in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                full_Name = values[2];
                            }

                            if (string.IsNullOrEmpty(values[3]))
                            {
                                sErrors.Append(" User Name in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                userName = values[3];
                            }


                            if (string.IsNullOrEmpty(values[4]))
                            {
                                sErrors.Append(" Manager in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                managerName = values[4];
                            }

                            if (string.IsNullOrEmpty(values[5]))
                            {
                                sErrors.Append(" Postion in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                position = values[5];
                            }
                            if (string.IsNullOrEmpty(values[6]))
                            {
                                sErrors.Append(" Group Name in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                group_Name = values[6];
                            }

                            if (string.IsNullOrEmpty(values[7]))
                            {
                                sErrors.Append(" Email in  Row No  (" + (i + 1) + "). ");
                            }
                            else
                            {
                                // The pattern accepts a dot-separated local part, then either a
                                // domain whose last label is 2 to 6 letters, or a four-part
                                // numeric host with an optional port. A value that does not match
                                // leaves email empty, but the row is still added.
                                if (System.Text.RegularExpressions.Regex.IsMatch(values[7],
                                                                                 @"^([\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+\.)*[\w\!\#$\%\&\'\*\+\-\/\=\?\^\`{\|\}\~]+@((((([a-zA-Z0-9]{1}[a-zA-Z0-9\-]{0,62}[a-zA-Z0-9]{1})|[a-zA-Z])\.)+[a-zA-Z]{2,6})|(\d{1,3}\.){3}\d{1,3}(\:\d{1,5})?)$"))
                                {
                                    email = values[7];
                                }
                                else
                                {
                                    sErrors.Append("Email in  Row No  (" + (i + 1) + ") is not valid email.");
                                }
                            }

                            // Rows with errors are added as well, so the caller has to check
                            // sErrorMsg to know whether every row was valid.
                            dtEmployees.Rows.Add(firstName,
                                                        lastName,
                                                        full_Name,
                                                        userName,
                                                        managerName,
                                                        position,
                                                        group_Name,
                                                        email
                                                       );
                        }
                        i = i + 1;
                        sLine = streamReader.ReadLine();
                    }
                    // The prefix is added once in front of all collected messages, including any
                    // invalid-email messages.
                    if (sErrors.Length > 0) sErrorMsg = "The Following Field(s) cannot be empty : " + sErrors;
                    streamReader.Close();
                    streamReader.Dispose();
                    if (System.IO.File.Exists(sFileName)) System.IO.File.Delete(sFileName);
                }
                catch (Exception ex)
                {
                    // The exception message and stack trace are appended to the user message, and
                    // the reader and file are still cleaned up.
                    sErrorMsg = "The excel sheet is in invalid format " + ex.Message + " " + ex.StackTrace;
                    streamReader.Close();
                    streamReader.Dispose();
                    if (System.IO.File.Exists(sFileName)) System.IO.File.Delete(sFileName);
                }
            }
            else
            {
                try
                {
                    // Excel runs hidden, with screen updating and alerts turned off, so that
                    // opening the workbook does not stop on dialogs.
                    oExcel = new Microsoft.Office.Interop.Excel.ApplicationClass();


                    Microsoft.Office.Interop.Excel.Workbook oBook = null;
                    Microsoft.Office.Interop.Excel.Worksheet oSheet = null;
                    Microsoft.Office.Interop.Excel.Range oRange = null;

                    oExcel.Visible = false;
                    oExcel.ScreenUpdating = false;
                    oExcel.DisplayAlerts = false;

                    // open xls file...
                    // Open workbook...

                    oBook = oExcel.Workbooks.Open(sFileName, //FileName:
                                    System.Reflection.Missing.Value,  //UpdateLinks:
                                    System.Reflection.Missing.Value, //ReadOnly:
                                    System.Reflection.Missing.Value, //Format:
                                    System.Reflection.Missing.Value, //Password:
                                    System.Reflection.Missing.Value, //WriteResPassword:
                                    System.Reflection.Missing.Value, //IgnoreReadOnlyRecommended:
                                    System.Reflection.Missing.Value, //Origin:
                                    System.Reflection.Missing.Value, //Delimiter:
                                    System.Reflection.Missing.Value, //Editable:
                                    System.Reflection.Missing.Value, //Notify:
                                    System.Reflection.Missing.Value, //Converter:
                                    System.Reflection.Missing.Value, //AddToMru:
                                    System.Reflection.Missing.Value, //Local:
                                    System.Reflection.Missing.Value);  //CorruptLoad:


                    // The workbook opened above is read from sFileName as it already exists.
                    // Unlike the csv branch, this branch does not save the upload there, so a file
                    // must already be at that path. Only the first worksheet is read.
                    oSheet = (Microsoft.Office.Interop.Excel.Worksheet)oBook.Worksheets[1];

                    //Retrieve the used range starting at the first cell
                    oRange = oSheet.get_Range("A1", System.Reflection.Missing.Value);
                    // Starting at A1, the range moves right to the last filled cell in row 1, then
                    // down that column to its last filled cell, which gives the bottom-right
                    // corner. Example: headers in A1:H1 and data down to row 50 in column H give
                    // H50.
                    oRange = oRange.get_End(Microsoft.Office.Interop.Excel.XlDirection.xlToRight);
                    oRange = oRange.get_End(Microsoft.Office.Interop.Excel.XlDirection.xlDown);
                    // get_Address(true, false) returns an absolute row with a relative column,
                    // such as H$50, which the next get_Range uses as the end of A1:H$50.
                    string totalRange = oRange.get_Address(true, false,
                                                     Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1,
                                                     Type.Missing, Type.Missing);

                    //load all items to the values array...
                    oRange = oSheet.get_Range("A1", totalRange);

                    // Value2 of a multi-cell range is a 1-based two-dimensional array, so row 1 is
                    // the header and data starts at 2. Row numbers in the messages are therefore
                    // the sheet's own row numbers.
                    object[,] values = (object[,])oRange.Value2;
                    StringBuilder sErrors = new StringBuilder();
                    // One buffer is reused for all rows, and every slot is overwritten on each
                    // row.
                    string[] rowValues = new string[8];


                    for (int row = 2; row <= values.GetLength(0); row++)
                    {
                        firstName = lastName = full_Name = userName = managerName = position = group_Name = email = string.Empty;
                        // Reading stops at the first row whose column 1 is empty, even if rows
                        // further down contain data.
                        if (values[row, 1] == null) { break; }

                        // Always reads eight columns. If the range found above is narrower,
                        // indexing past it throws, and the catch reports an invalid format.
                        for (int column = 1; column <= 8; column++)
                        {

                            // Convert.ToString turns an empty cell (null) into an empty string and
                            // a numeric cell into its text.
                            rowValues[column - 1] = Convert.ToString(values[row, column]);

                        }

                        if (string.IsNullOrEmpty(rowValues[0]))
                        {
                            sErrors.Append("First Name in Row No (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            firstName = rowValues[0];
                        }

                        if (string.IsNullOrEmpty(rowValues[1]))
                        {
                            sErrors.Append(" Last Name in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            lastName = rowValues[1];
                        }
                        if (string.IsNullOrEmpty(rowValues[2]))
                        {
                            sErrors.Append("Full Name in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            full_Name = rowValues[2];
                        }

                        if (string.IsNullOrEmpty(rowValues[3]))
                        {
                            sErrors.Append("User Name in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            userName = rowValues[3];
                        }


                        if (string.IsNullOrEmpty(rowValues[4]))
                        {
                            sErrors.Append("Manager in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            managerName = rowValues[4];
                        }

                        if (string.IsNullOrEmpty(rowValues[5]))
                        {
                            sErrors.Append("Postion in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            position = rowValues[5];
                        }
                        if (string.IsNullOrEmpty(rowValues[6]))
                        {
                            sErrors.Append("Group Nama in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            group_Name = rowValues[6];
                        }

                        // This branch only checks that email is present; it is not matched against
                        // a pattern.
                        if (string.IsNullOrEmpty(rowValues[7]))
                        {
                            sErrors.Append("Email in  Row No  (" + row + ") Cannot be Empty.  <br/>");
                        }
                        else
                        {
                            email = rowValues[7];
                        }

                        dtEmployees.Rows.Add(firstName,
                                                    lastName,
                                                    full_Name,
                                                    userName,
                                                    managerName,
                                                    position,
                                                    group_Name,
                                                    email
                                                   );

                    }


                    // These messages already include "Cannot be Empty." and <br/> breaks, so they
                    // are assigned as they are, without the csv prefix.
                    sErrorMsg = sErrors.ToString();

                    // Clean up...
                    oRange = null;
                    oSheet = null;

                    if (oBook != null)
                    {
                        // The workbook is closed without saving.
                        oBook.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                    oBook = null;

                    if (oExcel != null)
                    {
                        oExcel.Workbooks.Close();
                        // On success, Excel is closed and quit here and the reference is set to
                        // null, so the finally block skips this step.
                        oExcel.Quit();
                    }
                    oExcel = null;
                }
                catch (Exception ex)
                {

                    sErrorMsg = "The excel sheet is in invalid format" + ex.Message + " " + ex.StackTrace;
                }
                finally
                {
                    // oExcel is still set here only if the try failed after Excel started; in that
                    // case Excel is closed and quit here.
                    if (oExcel != null)
                    {
                        oExcel.Workbooks.Close();
                        oExcel.Quit();
                        oExcel = null;
                    }
                    // Runs however the Excel branch ends, so the file at sFileName is removed in
                    // every case.
                    System.IO.File.Delete(sFileName);
                }

            }


            // The table is returned even after an error and contains any rows read before the
            // failure.
            return dtEmployees;
        }
    }
}
