// The settlement modal: pays the payable from a cash/bank account or a payment instrument.
(async function () {
    var id = $('#settlePayableId').val();
    var payable = (await gl.api('GET', '/payables')).find(function (p) { return p.id === id; });
    $('#settlePayableSupplier').text(payable.supplier + ' ' + (payable.document || ''));
    $('#settlePayableOutstanding').text(gl.money(payable.openBalance));
    $('#settleAmount').val(payable.openBalance);
    $('#settleDate').val(new Date().toISOString().substring(0, 10));
    var $select = $('#settleCashBankSelect').empty().append('<option value=""></option>');
    var $cashBank = $('<optgroup label="Cash and bank">').appendTo($select);
    var $instruments = $('<optgroup label="Payment instruments">').appendTo($select);
    (await gl.api('GET', '/cash-bank')).forEach(function (c) { $cashBank.append($('<option>').val('cashBankAccountId:' + c.id).text(c.code + ' ' + c.englishName)); });
    (await gl.api('GET', '/payment-instruments')).filter(function (i) { return i.isActive; }).forEach(function (i) {
        $instruments.append($('<option>').val('paymentInstrumentId:' + i.id).text(i.displayName + ' (' + i.instrumentType + ')'));
    });
    $('#btnPayableSettleSave').on('click', function () {
        var input = { ids: [id], amount: Number($('#settleAmount').val()) || 0, date: $('#settleDate').val() || null, notes: $('#settleNotes').val() };
        var payer = $select.val().split(':');
        if (payer[1]) {
            input[payer[0]] = payer[1];
        }
        gl.save('POST', '/payables/settle', input, '#payableSettleModal', '#settleAmount-error');
    });
})();
