// Doubtful claims provision: the rates of each age bucket of the receivables give the provision; posting brings the allowance account to it.
$(function () {
    var $form = $('#provisionForm');

    function input() {
        var values = gl.values($form);
        ['currentRate', 'days31To60Rate', 'days61To90Rate', 'over90Rate'].forEach(function (k) { values[k] = Number(values[k]) || 0; });
        return values;
    }

    function calculate() {
        return gl.run(gl.api('GET', '/reports/doubtful-claims-provision' + gl.query($form)), function (result) {
            var r = result.receivables;
            $('#provisionRow').empty().append([r.current, r.days31To60, r.days61To90, r.over90, result.requiredProvision, result.existingProvision, result.adjustment]
                .map(function (v) { return $('<td class="text-end">').text(gl.money(v)); }));
        });
    }

    $form.on('submit', function (e) { e.preventDefault(); $('#gl-message').attr('class', '').text(''); calculate(); });
    $('#btnPost').on('click', function () {
        gl.run(gl.api('POST', '/reports/doubtful-claims-provision', input()), function () {
            gl.message('The provision was posted.', true);
            calculate();
        });
    });
    $('#AsOf').val(new Date().toISOString().substring(0, 10));
    Promise.all([gl.fillAccounts('#ExpenseAccountId'), gl.fillAccounts('#AllowanceAccountId')]).then(calculate);
});
