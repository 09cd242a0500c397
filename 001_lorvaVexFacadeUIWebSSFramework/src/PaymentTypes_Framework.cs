/*
 * Manages the payment-type records in the database: it creates, reads, updates and deletes them,
 * and can also import rows from an uploaded spreadsheet. Every method works through one database
 * context that the constructor creates and Dispose releases. The queries that return IQueryable
 * results are not run until the caller enumerates them, so the caller must do that before this
 * object is disposed. A bulk load saves the upload to a file, turns it into rows, inserts every
 * row with one save call, and then deletes the file.
 */
using lorvaVex.Facade.UI.Web.SS.Framework.Excel;
using lorvaVex.Facade.UI.Web.SS.Models.DataTables_ViewModels;
using lorvaVex.Facade.UI.Web.SS.Models.DBContext;
using lorvaVex.Facade.UI.Web.SS.Models.Generic;
using lorvaVex.Facade.UI.Web.SS.Models.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace lorvaVex.Facade.UI.Web.SS.Framework
{
	public class PaymentTypes_Framework : IDisposable
	{
		/// <summary>
		/// All methods share this context, so entities it tracks stay tracked between calls until
		/// the object is disposed.
		/// </summary>
		private readonly ServerDbContext _context;
		private readonly GenericExcelDataReader _excelData;
		/// <summary>
		/// This flag makes the second and later calls to Dispose(bool) do nothing.
		/// </summary>
		private bool dispose = false;
		public PaymentTypes_Framework()
		{
			_context = new ServerDbContext();
			_excelData = new GenericExcelDataReader();
		}

		/// <summary>
		/// Failures come back as a JsonResponse with Success false, not as thrown exceptions. Any
		/// exception inside the try is caught, and its message becomes the response message.
		/// </summary>
		public async Task<JsonResponse> BulkLoadAsync(HttpPostedFileBase postedFileBase)
		{
			string fullFilePath = string.Empty;

			try
			{
				fullFilePath = _excelData.SaveFile(postedFileBase);

				// An empty path means SaveFile wrote no file, so this return skips DeleteFile.
				if (string.IsNullOrEmpty(fullFilePath))
					return new JsonResponse() { Success = false, Message = "Error al procesar el archivo." };

				var dataTable = _excelData.ExcelToDataTable(fullFilePath);

				// An empty Activo cell becomes true. Any other value goes through
				// Convert.ToBoolean, so "False" gives false and "si" throws a FormatException,
				// which sends control to the catch.
				var manufacturers = dataTable.Select(dataRow => new PaymentTypes()
				{
					Name = Convert.ToString(dataRow["Nombre"]),
					Description = Convert.ToString(dataRow["Descripcion"]),
					Enable = Convert.ToBoolean(dataRow["Activo"] is DBNull ? true : dataRow["Activo"]),
				}).ToList();

				if (manufacturers.Count <= 0 || manufacturers == null)
				{
					_excelData.DeleteFile(fullFilePath);
					return new JsonResponse() { Success = false, Message = "El archivo no contiene información." };
				}

				// All rows are added before one SaveChangesAsync call, so they are inserted as a
				// single save.
				_context.PaymentTypes.AddRange(manufacturers);

				await _context.SaveChangesAsync();

				_excelData.DeleteFile(fullFilePath);
				return new JsonResponse() { Success = true, Message = "Carga completada correctamente." };
			}
			catch (Exception exception)
			{
				// The temporary file is deleted on every exit path after SaveFile returns a path.
				_excelData.DeleteFile(fullFilePath);
				return new JsonResponse() { Success = false, Exception = exception, Message = exception.Message };
			}
		}

		public async Task<IEnumerable<Basic_DataTable>> GetListPaymentTypesDataTable()
		{
			// Task.Run only builds the query here. The SQL runs when the caller enumerates the
			// result.
			return await Task.Run(() => _context.PaymentTypes
				.Select(paymentType => new Basic_DataTable()
				{
					Id = paymentType.Id,
					Name = paymentType.Name,
					Description = paymentType.Description,
					Register = paymentType.SystemFields.CreationDate,
					LastUpdate = paymentType.SystemFields.ModificationDate,
					Enable = paymentType.Enable,
				}));
		}


		public async Task<IQueryable<PaymentTypes>> GetList()
		{
			return await Task.Run(() => _context.PaymentTypes.Select(paymentType => paymentType));
		}

		public async Task Create(PaymentTypes payment)
		{
			_context.PaymentTypes.Add(payment);
			await _context.SaveChangesAsync();
		}

		public async Task<PaymentTypes> Details(int id)
		{
			return await _context.PaymentTypes.Where(paymentType => paymentType.Id == id).FirstOrDefaultAsync();
		}

		public async Task Edit(PaymentTypes paymentType)
		{
			// Marking the whole entity Modified writes every column, so fields left unset on paymentType
			// overwrite the stored values.
			_context.Entry(paymentType).State = EntityState.Modified;
			await _context.SaveChangesAsync();
		}

		public async Task Delete(int id)
		{
			PaymentTypes paymentType = await Details(id);
			_context.PaymentTypes.Remove(paymentType);
			await _context.SaveChangesAsync();
		}

		/// <summary>
		/// The context is disposed only on the explicit Dispose path. The finalizer passes false so
		/// it never touches another managed object.
		/// </summary>
		protected virtual void Dispose(bool disposed)
		{
			if (!dispose)
			{
				if (disposed)
				{
					_context.Dispose();
				}
			}
			dispose = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~PaymentTypes_Framework()
		{
			Dispose(false);
		}
	}
}
