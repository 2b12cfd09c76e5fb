// Settle a card batch into a bank account: gross less the fee lands in the bank, the fee in bank fees.
(async function () {
    await gl.fillCashBank('#settleAccountSelect');
    $('#btnSettleSave').on('click', function () {
        gl.save('POST', '/cash-bank/settle', {
            toId: $('#settleAccountSelect').val() || null, amount: Number($('#settleGross').val()) || 0, fee: Number($('#settleFee').val()) || 0,
            referenceId: $('#settleReferenceId').val(), notes: $('#settleNotes').val()
        }, '#cardSettleModal', '#settleAccountSelect-error');
    });
})();
