/*
 * Contract for in-app purchases: products are listed and bought by index, and events report
 * obtained product ids and arrived product info.
 */
using System;

namespace LorraDor
{
	public delegate void ProductObtainedHandler(string productId);

	public interface IPurchaseManager
	{
		void Initialize();

		int GetNumOfProducts();
		string GetProductPrize(int id);

		void PurchaseProduct(int id);

		event ProductObtainedHandler ProductObtained;
		event Action ProductInfoReceived;
	}
}
