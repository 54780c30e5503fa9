/*
 * Builds one substation report sheet in the vertical layout through Excel interop. Two header rows
 * carry a four-column block for each hour. Below them, rows list each voltage level's devices and
 * their measured items, with placeholder data cells. Other report methods then take the next free
 * row, print transformers, breakers and connections, and return the row after their output.
 * Borders are drawn only after that, because their ranges depend on the final row count. A
 * transformer property table follows, written through a local delegate that shares the row and
 * column cursors with the method.
 */
using Microsoft.Office.Interop.Excel;
using Sheet.Core.Data;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Sheet.Report
{
    partial class ExcelWriter
    {     
        /// <summary>
        /// Signature of the local writer in the property table: it takes the cell text, the number
        /// of columns to merge and the border weight.
        /// </summary>
        delegate void TRPrintPropVertical(string par, int wide, XlBorderWeight border);

        /// <summary>
        /// Создает отчет по подстанции формата Вертикальный
        /// </summary>
        /// <param name="ws">Рабочий лист Excel</param>
        /// <param name="substation">Подстанция</param>
        public static void CreateReportVertical_ws(_Worksheet ws, Substation substation)
        {
            ws.Name = substation.Name;

            //-----------------------------------------
            //  Форматирование колонок
            //-----------------------------------------

            ws.Columns[1].ColumnWidth = 10;
            // Columns 1 to 3 hold voltage, device name and node or element name. Rows 4 and 5 are
            // the two header rows, and data starts at row 6.
            ws.Columns[2].ColumnWidth = 15;
            ws.Columns[3].ColumnWidth = 25;
            ws.Rows[4].RowHeight = 50;
            ws.Rows[5].RowHeight = 30;
            
            // cls is the left column of the current hour block. It starts at 4, the first column
            // after the three descriptive columns.
            var cls = 4;
            int hours_column;

            //-----------------------------------------
            //  Печать заголовка
            //-----------------------------------------
            PrintTitle(substation, ws);  

            // Объедененная сетка для слова "Наименование присоединения, оборудования"
            Range r = ws.Range[ws.Cells[4, 1], ws.Cells[4, 3]];
            ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
            ws.Cells[4, 1] = "Наименование присоединения, оборудования";
            //-----------------------------------------

            // Объедененная сетка для слова "U, кВ"
            r = ws.Range[ws.Cells[5, 1], ws.Cells[5, 1]];
            ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
            ws.Cells[5, 1] = "U, кВ";
            //-----------------------------------------

            // Объедененная сетка для слова "Название"
            r = ws.Range[ws.Cells[5, 2], ws.Cells[5, 2]];
            ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
            ws.Cells[5, 2] = "Название";
            //-----------------------------------------

            // Объедененная сетка для слова "№ Узла Растр/Имя"
            r = ws.Range[ws.Cells[5, 3], ws.Cells[5, 3]];
            ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
            ws.Cells[5, 3] = "№ Узла Растр/Имя";


            //-----------------------------------------
            //  Печать заголовков часов
            //-----------------------------------------
            foreach (var hour in substation.hours)
            { 
                // Right edge of the hour title merge. For example, cls = 4 gives a title over
                // columns 4 to 7.
                hours_column = cls+3;

                // Объедененная сетка для Заголовка на 4 столбца
                r = ws.Range[ws.Cells[4, cls], ws.Cells[4, hours_column]];
                ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);

                // The hour title merge gets an hours-and-minutes format.
                r.NumberFormat = "[h]:mm";

                ws.Cells[4, cls] = hour + ":00";

                var ms = new MeasurmentElement() {  ExistU = true };

                // PrintIPQU writes the measurement subheaders in row 5 starting at cls. Its return
                // value moves cls to the next hour block, so it has to match the four-column title
                // merge and the 4*i column arithmetic used for the borders below.
                cls += ExcelHelper.PrintIPQU(ws, 5, cls, ms, 12);
            }
            //-----------------------------------------

            var start_num = 6;
            // borders is the next free data row, and rows copies it after each device. start_num
            // keeps the first row of the current voltage group, and cls = 2 is the device-name
            // column, so data cells begin at cls + 2 = column 4.
            var rows = start_num;
            var borders = start_num;
            cls = 2;

            foreach (var volt in substation.Container) 
            {
                // Если в ступени напряжения есть распределительные устройства
                if (volt.Container != null && volt.Container.Count > 0)
                {
                    // Печатаем напряжения
                    start_num = borders;
                    foreach (var ru_pr in volt.Container)
                    {
                        //Печать узла
                        ru_pr.Rated = volt.Rated;
                        // A node that is a positive int gets P, Q and U placeholders, with the P
                        // and Q cells highlighted. Any other node value gets only a U placeholder.
                        if (ru_pr.Node is int && (int)ru_pr.Node > 0)
                        {
                            PrintNoData(ws, borders, cls + 2, substation.hours.Count(),
                            new MeasurmentElement() { ExistI = false, ExistP = true, ExistQ = true, ExistU = true });

                            HighLighttData(ws, borders, cls+2, substation.hours.Count(),
                            new MeasurmentElement() { ExistI = false, ExistP = true, ExistQ = true, ExistU = false }, XlRgbColor.rgbBurlyWood);
                        }
                        else
                        {
                            PrintNoData(ws, borders, cls + 2, substation.hours.Count(),
                            new MeasurmentElement() { ExistI = false, ExistP=false, ExistQ=false, ExistU = true });
                        }

                        // A device with no child items takes a single row, with its name in column
                        // 2 and its node in column 3.
                        if (ru_pr.Container.Count == 0)
                        {
                            r = ws.Range[ws.Cells[borders, cls], ws.Cells[borders, cls]];

                            ExcelHelper.MergeBorder(r, 11, false, XlHAlign.xlHAlignCenter, XlBorderWeight.xlThin);

                            ws.Cells[borders, cls] = ru_pr.Name;

                            ExcelHelper.PrintCellBorder(ws, borders, cls + 1, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, false);

                            if (ru_pr.Node is int && (int)ru_pr.Node != 0)
                            {
                                ws.Cells[borders, cls + 1] = ru_pr.Node;
                                ExcelHelper.HighLightCellBorder(ws, borders, cls + 1, ExcelHelper.color_Rnode);
                            }
                        }
                        else
                        {
                            // The name merge covers the device row plus one row for each child
                            // that is not a Connection. Connection children get no row in this
                            // section.
                            r = ws.Range[ws.Cells[borders, cls], ws.Cells[borders + ru_pr.Container.Where(x => !(x is Connection)).Count(), cls]];
                            ExcelHelper.MergeBorder(r, 11, false, XlHAlign.xlHAlignCenter, XlBorderWeight.xlThin);

                            ws.Cells[borders, cls] = ru_pr.Name;

                            ExcelHelper.PrintCellBorder(ws, borders, cls + 1, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, false);

                            if (ru_pr.Node is int && (int)ru_pr.Node != 0)
                            {
                                ws.Cells[borders, cls + 1] = ru_pr.Node;
                                ExcelHelper.HighLightCellBorder(ws, borders, cls + 1, ExcelHelper.color_Rnode);
                            }

                            var i = 1;

                            foreach (var ms in ru_pr.Container.Where(x => !(x is Connection)))
                            {
                                // Despite its name, colll is a row index: child i is placed i rows
                                // below the device row.
                                var colll = borders + i++;      // индекс строки тут

                                ExcelHelper.WriteElName(ws, colll, cls + 1, ms);

                                ExcelHelper.PrintCellBorder(ws, colll, cls + 1, XlBorderWeight.xlThin, XlHAlign.xlHAlignCenter, false);

                                PrintNoData(ws, colll, cls + 2, substation.hours.Count(),
                                    ms);

                            }
                        }

                        // The device uses 1 + (number of non-Connection children) rows. For
                        // example, 3 children of which 1 is a Connection use 3 rows.
                        borders += ru_pr.Container.Count + 1 - ru_pr.Container.Where(x => x is Connection).Count();
                        rows = borders;

                    }
                    // Объедененная сетка 

                    r = ws.Range[ws.Cells[start_num, 1], ws.Cells[rows - 1, 1]];
                    // This merges column 1 over every row of the voltage group and writes the
                    // rated voltage there. Levels without devices are skipped, so this range
                    // always covers at least one row.
                    ExcelHelper.MergeBorder(r, 12, false, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);
                    ws.Cells[start_num, 1] = volt.Rated;
                }

            }

            // печатаем трансформаторы
            foreach (var tr in substation.Transformers)
            {
                // Each section printer gets the next free row and returns the row after its
                // output, so rows ends below everything printed.
                rows = PrintTransformerVertical(tr, substation.hours_count, ws, rows);
            }

            // печатаем выключатели
            rows = PrintBreakersVertical(substation, ws, rows);

            // печатаем токи
            foreach (var volt in substation.Container)
            {
                // Connections are printed one voltage level at a time, after the breakers.
                rows = PrintConnectionVertical(volt, substation.hours_count, ws, rows);
            }

            // Обрамление
            ExcelHelper.PrintAllBorders(ws, 6, 4, rows - 1, 4 + (4 * substation.hours_count) - 1);

            // Выделяем внешние границы обрамление
            r = ws.Range[ws.Cells[4, 1], ws.Cells[rows - 1, 3]];
            // A medium outer border goes around the descriptive columns 1 to 3, from the header
            // down to the last data row.
            ExcelHelper.PrintOutBorders(r, XlBorderWeight.xlMedium);

            // Each hour i gets a medium box over columns 4 + 4(i − 1) to 3 + 4i, starting at row
            // 5. With two hours, the boxes cover columns 4 to 7 and 8 to 11.
            for (int i = 1; i<= substation.hours_count; i ++)
            {
                r = ws.Range[ws.Cells[5, 4 + 4*(i-1)], ws.Cells[rows -1, 4 + 4*i -1]];
                ExcelHelper.PrintOutBorders(r, XlBorderWeight.xlMedium);
            }


            //-----------------------------------------
            // Печатаем свойства трансформаторов
            //-----------------------------------------

            
            rows += 2;
            // Adding 2 to rows leaves one blank row before the property table. With cls at 1, the
            // three header cells below span columns 1–2, 3–4 and 5–6.
            cls = 1;

            // The lambda captures rows, cls and r. Each call merges wide cells in row rows
            // starting at cls, writes the text, and moves cls right. The caller resets cls and
            // increments rows.
            TRPrintPropVertical trPrint = (par, wide, border) =>
            {
                r = ws.Range[ws.Cells[rows, cls], ws.Cells[rows, cls + wide - 1]];

                ExcelHelper.MergeBorder(r, 12, false, XlHAlign.xlHAlignCenter, border);

                ws.Cells[rows, cls] = par;

                cls += wide;

            };

            // Заголовок таблицы трансформаторов
            trPrint("Трансформатор", 2, XlBorderWeight.xlMedium);
            trPrint("Параметр", 2, XlBorderWeight.xlMedium);
            trPrint("Значение", 2, XlBorderWeight.xlMedium);

            cls = 1;
            rows++;

            //-----------------------------------------
            //  Печать трансформаторов
            //-----------------------------------------

            foreach (var tr in substation.Transformers)
            {
                // Объедененная сетка для показателей трансформатора
                r = ws.Range[ws.Cells[rows, 1], ws.Cells[rows + 4, 2]];
                // The transformer name is merged over columns 1–2 across five rows, one row for
                // each property written below.
                ExcelHelper.MergeBorder(r, 12, true, XlHAlign.xlHAlignCenter, XlBorderWeight.xlMedium);

                ws.Cells[rows, 1] = tr.Name;
                // cls is set back to 3 before each property, so the parameter name falls in
                // columns 3–4 and its value in columns 5–6.
                cls = 3;
                trPrint("Тангенс", 2, XlBorderWeight.xlThin);
                trPrint(tr.Tg.ToString(), 2, XlBorderWeight.xlThin);
                rows++;

                cls = 3;
                trPrint("Положение ПБВ", 2, XlBorderWeight.xlThin);
                trPrint(tr.PBV.ToString(), 2, XlBorderWeight.xlThin);
                rows++;

                cls = 3;
                trPrint("Наличие АРПН", 2, XlBorderWeight.xlThin);
                trPrint(tr.ExistARPN ? "Да" : "Нет", 2, XlBorderWeight.xlThin);
                rows++;

                cls = 3;
                trPrint("Состояние АРПН", 2, XlBorderWeight.xlThin);
                // The ARPN state is printed only when ARPN is present. Otherwise the cell shows
                // "-".
                if (tr.ExistARPN)
                    trPrint(tr.InUseARPN ? "Введено" : "Выведено", 2, XlBorderWeight.xlThin);
                else
                    trPrint("-", 2, XlBorderWeight.xlThin);
                rows++;

                cls = 3;
                trPrint("Положение нейтрали", 2, XlBorderWeight.xlThin);
                trPrint(tr.Grounded ? "Заземлено" : "Разземлено", 2, XlBorderWeight.xlThin);

                // After four increments, rows points at the fifth property row, so rows − 4 to
                // rows covers the whole transformer block across columns 1–6.
                r = ws.Range[ws.Cells[rows-4, 1], ws.Cells[rows, 6]];

                r.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlMedium,
                    XlColorIndex.xlColorIndexAutomatic);

                // Moves to the first row of the next transformer and puts the column cursor back
                // at 1.
                rows++;
                cls = 1;
            }

        }

        

    }
}
